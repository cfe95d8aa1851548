/*
 * Runs one rhythm-battle session. Each beat detected from rhythmTool's timer spawns a note. Every
 * note that is clicked, missed, auto-played or cleared goes through ProcessNote, which applies the
 * player's action and then calls NextTurn. NextTurn moves monsters and line objects, counts down
 * timed effects and settles combo and score. Distance gained on moving turns pulls entries from a
 * wave list to spawn monsters, items and projectiles. Killing a boss moves to the next stage,
 * whose intro is a state machine stepped once per beat. The shared fields eAdj, eAct, bDef and
 * bDefSc carry the current note's judgement between ProcessNote, UseSkill and NextTurn, so their
 * call order matters. Death goes through GameOver, which offers one revive before totalling stats.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Thinksquirrel.CShake;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
public class PageBattle : UIMgr
{
	/// <summary>
	/// Static handle to the most recent instance, assigned in Awake, so other components can reach
	/// the battle page without a lookup.
	/// </summary>
	public static PageBattle obj;
    /// <summary>
    /// Per-run counters: raw judgements, attacks, moves, kills, parries, max combo and max stage.
    /// GameOver adds them onto Info.save.stat and keeps them as Info.statLast.
    /// </summary>
    CALMENO.Statistics stat = new CALMENO.Statistics();

	[Header("Note Settings")]
	public GameObject prefabNote;
	public RectTransform rtList;
	/// <summary>
	/// Pool of note objects. An inactive entry is free: GetNote returns the first inactive one and
	/// instantiates a new prefab only when every entry is busy.
	/// </summary>
	public List<NoteElt> listNote;
	public RectTransform rtAdj;
	public GameObject[] goAdj;
	public ParticleElt[] psAdj;
    /// <summary>
    /// Per-judgement multipliers indexed by CALMENO.Adjust. Awake copies them from Info and raises
    /// the bad entry by the bad-penalty trait. fAdjDmg feeds rhythm damage, dash damage, counter
    /// chance and defence reduction. fAdjScore scales the rhythm score in NextTurn.
    /// </summary>
    ObscuredFloat[] fAdjDmg = new ObscuredFloat[5];
    ObscuredFloat[] fAdjScore = new ObscuredFloat[5];
    /// <summary>
    /// Monster ids that could not spawn because all three monster slots were in use. DeadMonster
    /// tries the first one each time a slot frees and removes it only if it spawned.
    /// </summary>
    List<short> listReserve = new List<short>();

    [Header("Action Settings")]
    public RectTransform[] rtButton;

    [Header("Text Settings")]
    public Text textScore;
    public Text textGold;
    public Text textCombo;
    public Text textFever;
    public Text textTempo;
    public Image imgBeat;
    public Image imgTopBG;

    [Header("Monster Settings")]
    public Monster[] listMonster;
    
    [Header("Object Settings")]
	public List<LineObject> listLineObj;

    [Header("Player Settings")]
    public Player player;
    public BattlePet pet;
    public MeshRenderer mrFloor;
    public CameraShake shake;

    [HideInInspector]
    public ObscuredFloat[] fSpecial = new ObscuredFloat[(int)CALMENO.Special.eMax];
    [HideInInspector]
    public ObscuredInt[] nPlayerSkill = new ObscuredInt[18];
    [HideInInspector]
    ObscuredInt[] nPetSkill = new ObscuredInt[(int)CALMENO.PetSkill.eMax];
    /// <summary>
    /// One-shot cameo flags per unit id. Start sets them for owned, non-equipped units when the
    /// eRangers trait is held. Each is cleared the first time that unit's cameo fires, so each unit
    /// can help at most once per run.
    /// </summary>
    ObscuredBool[] bRangers = new ObscuredBool[18];
    /// <summary>
    /// Sound chosen while resolving a note but played at the end of NextTurn. That lets the defence
    /// branch and OnPlayerSkill replace it first.
    /// </summary>
    string strPlaySound = string.Empty;

    /// <summary>
    /// Cycles 1 to 4, picking the sound names "Walk01" to "Walk04" via the "00" format. It advances
    /// whenever the played sound contains "Walk".
    /// </summary>
    int nWalk = 1;    

    [HideInInspector]
    public Unit Target;

    [Header("Sound Settings")]
	public RhythmTool rhythmTool;
	public bool initialized = false;
	public AudioClip[] acMusic;

    [Header("Effect Settings")]
    public ParticleElt[] psNote;
    public ParticleElt[] psGet;
    public ParticleElt[] psProj;
    public ParticleElt[] psDead;
    public ParticleElt[] psGold;
    public ParticleElt[] psSoul;
    public ParticleElt[] psWaterGet;
    public ParticleElt psCleave;
    public ParticleElt psWitch;
    public ParticleElt psSnow;
    public ParticleElt psCharm;
    public ParticleElt psVamp;
    public ParticleElt psWater;
    public ParticleElt psLight;
    public ParticleElt[] psThunder;
    public ParticleElt[] psExplode;
    public ParticleElt psRush;
    public ParticleElt psPerfect;
    public ParticleElt psGolden;
    public ParticleElt psInvincible;
    public ParticleElt psWaterShield;
    public ParticleElt psShiny;
    public ParticleElt[] psBtnPush;
    public ParticleElt[] psStageLight;

    [Header("Floor Settings")]
    public Image imgBlock;
    public Image imgStageLine;
    public Text textStageNum;
    public Text textStageName;
    public Text textStageNow;
    public TypefaceAnimator typeStageNum;
    public TypefaceAnimator typeStageName;

    [Header("Damage Settings")]
    public Image[] imgAura;
    public Image[] imgOutline;
    public RectTransform rtOutline;
    public AudioSource asSound;

    [Header("Infi Settings")]
    public float fSpawnTime = 1f;
    /// <summary>
    /// When true, UserDamage and UserRhythmDmg return at once, so neither heals nor damage apply.
    /// </summary>
    public bool bInvincible = false;

    // Damage Font
    int nDamageFont = 0;
    public Text[] textDamage;
    public TypefaceAnimator[] taDamage;

    /// <summary>
    /// Per-renderer material taken from mrFloor in Awake. UpdateFloor scrolls its texture offset
    /// and StageBeat swaps its texture for each stage.
    /// </summary>
    Material matFloor;

    // Adjust Text
    CALMENO.Adjust eAdj;
    /// <summary>
    /// Action of the last resolved note. UseSkill reads it for the move-dodge cameo, and
    /// OnPlayerSkill case 4 requires it to be an attack.
    /// </summary>
    CALMENO.Action eAct;
    /// <summary>
    /// True when the last successful note was a defence, or a move while the player is unit 8. A
    /// miss clears it. UseSkill uses it to choose between parry or counter and taking the hit.
    /// </summary>
    private bool bDef = false;
    /// <summary>
    /// Set by UseSkill when a monster attack was parried or blocked. ProcessNote clears it before
    /// resolving a note, and NextTurn reads it after monsters have advanced to double the score and
    /// play a guard sound.
    /// </summary>
    private bool bDefSc = false;

    #region FloorVars
    /// <summary>
    /// Distance travelled this run. MoveDist adds to it only while no boss is present and the stage
    /// is in eProcess, and compares it with wave trigger distances.
    /// </summary>
    float fDist = 0.0f;
    /// <summary>
    /// Accumulated floor scroll, growing with the beat pulse in Update. It is three times faster
    /// while charge is active.
    /// </summary>
    float fFloor = 0;

    /// <summary>
    /// Cached count of active, fighting monsters. RefreshTarget and the nBattleMonster getter
    /// refresh it. NextTurn and UserRhythmDmg read the cached value, which may be one turn old.
    /// </summary>
    int nBattle = 0;
    /// <summary>
    /// Working copy of the wave list, consumed from the front by MoveDist and refilled from
    /// BData.listInfiWave when empty.
    /// </summary>
    List<CALMENO.WaveData> listWave;
    #endregion

    #region AdvVars
    public Text textPlayerSpecial;

    public Text[] textAlarm;
    public Image[] imgAlarm;
    public Image imgRangersPanel;
    public Image imgRangersChar;
    /// <summary>
    /// Ring index into textAlarm and imgAlarm, so quick successive alarms animate in different
    /// slots.
    /// </summary>
    int nAlarm = 0;
    /// <summary>
    /// Number of combo losses still to be waived. InitCombo consumes one per call instead of
    /// cutting the combo. It starts from the ePreventC stat.
    /// </summary>
    int nPrevent = 0;
    /// <summary>
    /// Displayed score and gold. Update eases them toward nScore and nGold, so the text lags behind
    /// the real totals.
    /// </summary>
    float fScore = 0;
    float fGold = 0;
    #endregion

    private ObscuredInt combo = 0;
    private ObscuredFloat fever = 0.0f;
    private int nMaxPerfect = 0;
    private int nLight = 0;
    private int nDef = 0;

    /// <summary>
    /// Every assignment replays the pop animation, even one that leaves the value unchanged. Zero
    /// hides the counter's parent. Any other value rescales it from 0.3 to 1 over 0.2 s and writes
    /// the number.
    /// </summary>
    public int nCombo
    {
        get { return combo; }
        set
        {
            combo = value;
            if (combo == 0)
            {
                textCombo.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                textCombo.transform.parent.gameObject.SetActive(true);
                textCombo.transform.parent.localScale = Vector3.one * 0.3f;
                LeanTween.scale(textCombo.transform.parent.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
                textCombo.text = combo.ToString();
            }
        }
    }

    private float pitch = 1f;
    /// <summary>
    /// Tempo multiplier set through ChangeTempo and reset in Awake. Exactly 1 hides the badge. Any
    /// other value shows it, for example 1.3 displays "x1.3" through the "0.#" format.
    /// </summary>
    public float fPitch {
        get{return pitch;}
        set
        {
            pitch = value;
            if (pitch == 1f)
            {
                textTempo.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                textTempo.transform.parent.gameObject.SetActive(true);
                textTempo.transform.parent.localScale = Vector3.one * 0.3f;
                LeanTween.scale(textTempo.transform.parent.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
                textTempo.text = "x" + pitch.ToString("0.#");
            }
        }
    }
    /// <summary>
    /// Values at or below 1 hide the badge, and larger ones show it, for example 3 as "x3".
    /// GetDamage multiplies by this value and AddCombo truncates it to an int multiplier.
    /// </summary>
    public float fFever
    {
        get { return fever; }
        set
        {
            fever = value;
            if (fever <= 1f)
            {
                textFever.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                textFever.transform.parent.gameObject.SetActive(true);
                textFever.transform.parent.localScale = Vector3.one * 0.3f;
                LeanTween.scale(textFever.transform.parent.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
                textFever.text = "x" + fever.ToString("#0");
            }
        }
    }
    /// <summary>
    /// Backed by Info.nBattleScore. The setter only pulses the label; Update eases the displayed
    /// number toward the new total.
    /// </summary>
    public int nScore
    {
        get { return Info.nBattleScore; }
        set
        {
            Info.nBattleScore = value;
            textScore.transform.localScale = Vector3.one * 1.3f;
            LeanTween.scale(textScore.gameObject, Vector3.one, 0.15f).setEase(LeanTweenType.easeInBack);
        }
    }

    /// <summary>
    /// Backed by Info.nBattleGold. GameOver scales the stored total by the gold stat before it is
    /// recorded.
    /// </summary>
    public int nGold
    {
        get { return Info.nBattleGold; }
        set
        {
            Info.nBattleGold = value;
            textGold.transform.localScale = Vector3.one * 1.3f;
            LeanTween.scale(textGold.gameObject, Vector3.one, 0.15f).setEase(LeanTweenType.easeInBack);
        }
    }

    /// <summary>
    /// Stage id of the form difficulty * 100 + stage number. sStageFactor keeps the number part: on
    /// difficulty 2 a run starts at 201, factor 1, shown as "S01".
    /// </summary>
    short sStage = 1;
    short sStageFactor = 1;
    /// <summary>
    /// Stage intro state. StageBeat performs the current state's action and then steps to the next
    /// enum value once per beat. eLoading and eProcess return before the increment, so they hold
    /// until something else changes the state.
    /// </summary>
    CALMENO.StageState eState = CALMENO.StageState.eLoading;

    /// <summary>
    /// Index into acMusic of the current song, -1 until RefreshStage starts the first stage.
    /// </summary>
    int nMusic = -1;
    /// <summary>
    /// Count of resolved notes this run. It gates the late cameos in NextTurn, which need more than
    /// 30, 40 or 50 turns.
    /// </summary>
    int nTurn;
    /// <summary>
    /// Moving turns since the last random projectile. NextTurn resets it when it passes the stage's
    /// interval, and RefreshStage zeroes it.
    /// </summary>
    int nProj;
    /// <summary>
    /// Makes Update skip spawning a note on the first beat after a new song starts, so the new
    /// track's first spawn falls on a following beat.
    /// </summary>
    bool bFirst = true;
    /// <summary>
    /// Number of completed passes through the wave list. Each pass pushes wave distances further
    /// out, shortens the projectile interval and adds rhythm drain.
    /// </summary>
    public int nInfi;
    /// <summary>
    /// Resets run-wide totals in Info and local counters before the first frame. The property
    /// assignments here also hide the combo, fever and tempo badges through their setters.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        eState = CALMENO.StageState.eLoading;
        obj = this;

        // Puts the 3D floor mesh into the UI sorting layer at order -100 so it draws behind the UI
        // graphics.
        mrFloor.sortingLayerName = "UI";
        mrFloor.sortingOrder = -100;
        matFloor = mrFloor.material;
        
        Info.nBattleGold = 0;
        Info.nBattleScore = 0;
        Info.nBattleExp = 0;
        Info.fBattleTPExp = 0.0f;

        fScore = 0;
        fGold = 0;
        textScore.text = "0";
        textGold.text = "0";
        nCombo = 0;
        fFever = 1;
        fFloor = 0;
        fDist = 0;
        nProj = 0;
        fPitch = 1;
        nInfi = 0;
        nDamageFont = 0;
        Info.statLast = null;
        bRevived = false;
        Info.nAdjCount[0] = Info.nAdjCount[1] = Info.nAdjCount[2] = Info.nAdjCount[3] = Info.nAdjCount[4] = 0;
        imgOutline[0].color = imgOutline[1].color = imgOutline[2].color = imgOutline[3].color = new Color(0, 1f, 1f, 0.7f);

        // Bad-judgement penalty as a fraction: per-level growth times trait level times 0.01. With
        // growth 2 and level 5 it adds 0.1 to both the bad damage and bad score multipliers.
        float fBadPenalty = BData.GetTrait(CALMENO.Trait.eBadPenalty).fGrow * Info.GetTrait(CALMENO.Trait.eBadPenalty) * 0.01f;
        Info.fAdjDmg.CopyTo(fAdjDmg, 0);
        fAdjDmg[(int)CALMENO.Adjust.eBad] += fBadPenalty;
        Info.fAdjScore.CopyTo(fAdjScore, 0);
        fAdjScore[(int)CALMENO.Adjust.eBad] += fBadPenalty;

        // Parks the cameo portrait just past the right screen edge and collapses its panel, so
        // nothing shows until ShowRangers animates them.
        imgRangersChar.rectTransform.anchoredPosition = new Vector2(Screen.width + 480, 0);
        imgRangersPanel.rectTransform.localScale = new Vector3(1, 0, 1);

        for (int i = 0; i < textDamage.Length; ++i)
        {
            textDamage[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets up the run: sound levels, player and pet, then consumption of start items. Each item
    /// held is spent once and saved. It then loads waves, clears skill timers, computes cameo
    /// flags, enters the difficulty's first stage and may open a tutorial. SetSpecial here
    /// refreshes pitch while sStage still holds its default; RefreshStage recomputes it for the
    /// real stage.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        rhythmTool.audioSource.volume = Info.save.bMusic ? 0.9f : 0.0f;
        asSound.volume = Info.save.bSound ? 0.6f : 0.0f;
        Application.runInBackground = true;

        player.SetPlayer((short)Info.save.sEquipUnit);
        pet.SetPet((short)Info.save.sEquipPet);

        // The duration item is consumed only if at least one is held. The flag then adds 3 turns
        // to every SetSpecial for this run.
        Info.bItemDuration = Info.save.nStartItem[(int)CALMENO.StartItem.eItemDuration] > 0;
        if (Info.bItemDuration)
            Info.save.nStartItem[(int)CALMENO.StartItem.eItemDuration]--;

        Info.bDoubleExp = Info.save.nStartItem[(int)CALMENO.StartItem.eExpDouble] > 0;
        if (Info.bDoubleExp)
            Info.save.nStartItem[(int)CALMENO.StartItem.eExpDouble]--;

        if (Info.save.nStartItem[(int)CALMENO.StartItem.eStartCharge] > 0)
        {
            Info.save.nStartItem[(int)CALMENO.StartItem.eStartCharge]--;
            // The start-charge item grants 20 turns each of charge and invincibility, plus trait
            // bonuses and the duration item's extra turns.
            SetSpecial(CALMENO.Special.eCharge, 20f);
            SetSpecial(CALMENO.Special.eInvincible, 20f);
        }
        
        listWave = new List<CALMENO.WaveData>(BData.listWave);

        for (int i = 0; i < goAdj.Length; ++i)
        {
            goAdj[i].SetActive(false);
        }

        for (int i = 0; i < nPlayerSkill.Length; ++i)
        {
            nPlayerSkill[i] = 0;
        }

        for (int i = 0; i < nPetSkill.Length; ++i)
        {
            nPetSkill[i] = 0;
        }

        // Combo-loss waivers come from the player's stat, truncated to an int.
        nPrevent = (int)player.fStat[(int)CALMENO.Stat.ePreventC];

        // The random boost applies only when the item is held, but the item count is zeroed either
        // way. The following Save persists every start item consumed above.
        if(Info.GetStartItem(CALMENO.StartItem.eRandom) > 0)
            player.fStat[(int)Info.eRandBoost] += Info.nRandBoost;
        Info.save.nStartItem[(int)CALMENO.StartItem.eRandom] = 0;
        SaveManager.Save();

        // Start combo comes from the player stat, which also shows the combo badge when it is
        // non-zero.
        nCombo = (int)player.fStat[(int)CALMENO.Stat.eStartC];

        // Without the eRangers trait, only the effect tied to the equipped unit id is enabled.
        // With it, all stay in their scene state so cameos can play any of them.
        if (Info.GetTrait(CALMENO.Trait.eRangers) == 0)
        {
            psCleave.gameObject.SetActive(Info.save.sEquipUnit == 4);
            psWitch.gameObject.SetActive(Info.save.sEquipUnit == 11);
            psSnow.gameObject.SetActive(Info.save.sEquipUnit == 12);
            psCharm.gameObject.SetActive(Info.save.sEquipUnit == 13);
            psVamp.gameObject.SetActive(Info.save.sEquipUnit == 14);
            psLight.gameObject.SetActive(Info.save.sEquipUnit == 17);
            psWater.gameObject.SetActive(Info.save.sEquipUnit == 16);
        }

        for (int i = 0; i < bRangers.Length; ++i)
        {
            // A unit becomes a cameo candidate only when the trait is held, the unit is owned and
            // it is not the equipped unit.
            bRangers[i] = Info.GetTrait(CALMENO.Trait.eRangers) > 0 && Info.GetPlayerUnit((short)i).bOwn && Info.save.sEquipUnit != i;
        }

        // Enters stage 1 of the chosen difficulty, for example difficulty 3 gives 301. Because its
        // factor is 1, the song starts immediately.
        RefreshStage((short)(1 + Info.nDifficult * 100));

        CallTutorial();
    }

    /// <summary>
    /// Switches to a stage and rewinds the intro state machine to eWait, with every intro visual
    /// hidden. The title gets one "+" per difficulty level, for example "++" on difficulty 2. For
    /// the first stage of a run the song starts here, the block is shown and the state jumps to
    /// eShowNum. Later stages change songs in StageBeat's eFadeOut step.
    /// </summary>
    void RefreshStage(short _stage)
    {
        sStage = _stage;
        sStageFactor = (short)(_stage % 100);
        CALMENO.StageData tmpStage = BData.GetStage(sStage);
        textStageNow.text = "S" + sStageFactor.ToString("00");

        textStageNum.text = "STAGE" + sStageFactor.ToString("00");
        textStageName.text = BData.GetString(tmpStage.strName);
        for(int i = 0; i < Info.nDifficult; ++i)
            textStageName.text += "+";

        eState = CALMENO.StageState.eWait;
        nProj = 0;

        BUtil.Alpha(imgBlock, 0);
        BUtil.Alpha(imgStageLine, 0);
        BUtil.Alpha(textStageName, 0);
        BUtil.Alpha(textStageNum, 0);

        if (sStageFactor == 1)
        {
            nMusic = tmpStage.nMusic;

            rhythmTool.NewSong(acMusic[nMusic]);
            RefreshPitch();

            BUtil.Alpha(imgBlock, 1);
            eState = CALMENO.StageState.eShowNum;
        }

        // Records the stage number reached, not the full stage id.
        stat.nMaxStage = sStageFactor;
    }

    /// <summary>
    /// Advances the stage intro by one step per beat. eWait clears leftover projectiles, and the
    /// intro then fades the block in and out around the stage number, line and name. eFadeOut
    /// starts the new stage's song only if it differs from the current one and this is not the
    /// first stage, which RefreshStage already started.
    /// </summary>
    void StageBeat()
    {
        CALMENO.StageData tmpStage =  BData.GetStage(sStage);

        switch (eState)
        {
            case CALMENO.StageState.eLoading:
            case CALMENO.StageState.eProcess:
                return;
            case CALMENO.StageState.eWait:

                // Only active projectile objects are removed, so line items already on the field
                // survive into the new stage.
                for (int i = 0; i < listLineObj.Count; ++i)
                {
                    if (!listLineObj[i].gameObject.activeInHierarchy)
                        continue;

                    if (listLineObj[i].eObj != CALMENO.LineObj.eProjectile)
                        continue;

                    listLineObj[i].gameObject.SetActive(false);
                }
                break;
            case CALMENO.StageState.eFadeIn:
                LeanTween.alpha(imgBlock.rectTransform, 1, 0.4f).setEase(LeanTweenType.easeOutCubic);
                break;
            case CALMENO.StageState.eShowNum:

                BUtil.Alpha(textStageNum, 1);
                typeStageNum.Stop();
                typeStageNum.Play();
                break;
            case CALMENO.StageState.eShowLine:

                imgTopBG.sprite = RSMgr.GetSprite(tmpStage.strTopBG);
                matFloor.mainTexture = RSMgr.GetTexture(tmpStage.strFloor);
                LeanTween.alpha(imgStageLine.rectTransform, 1, 0.2f).setEase(LeanTweenType.easeOutCubic);
                break;
            case CALMENO.StageState.eShowName:
                
                BUtil.Alpha(textStageName, 1);
                typeStageName.Stop();
                typeStageName.Play();
                break;
            case CALMENO.StageState.eFadeOut:

                // A song change also retires every active note through ClearNote and sets bFirst
                // so Update skips a spawn on the new track's first beat.
                if(tmpStage.nMusic != nMusic && sStageFactor != 1)
                {
                    ClearNote();
                    bFirst = true;

                    nMusic = tmpStage.nMusic;
                    rhythmTool.NewSong(acMusic[nMusic]);
                }
                RefreshPitch();
                break;
            case CALMENO.StageState.eShowWait:
                LeanTween.alpha(imgStageLine.rectTransform, 0, 0.2f);
                LeanTween.textAlpha(textStageNum.rectTransform, 0, 0.2f);
                LeanTween.textAlpha(textStageName.rectTransform, 0, 0.2f);
                LeanTween.alpha(imgBlock.rectTransform, 0, 0.3f).setEase(LeanTweenType.easeInCubic);
                break;
        }

        eState++;
    }

    /// <summary>
    /// Resolves every active note as a perfect with no action and bCalcMove false. Score, combo and
    /// sounds still apply, but monsters, items, timers and projectiles do not advance. eAdj is
    /// reset for each note because resolving a note can leave it changed.
    /// </summary>
    public void ClearNote()
    {
        for(int i = 0; i < listNote.Count; ++i)
        {
            eAdj = CALMENO.Adjust.ePerfect;
            if(listNote[i].gameObject.activeInHierarchy)
                ProcessNote(listNote[i], CALMENO.Action.eNone, false);
        }
    }

    /// <summary>
    /// Flags active notes so ProcessNote counts them as perfect and MissNote turns their miss into
    /// a perfect. Notes spawned later are not affected.
    /// </summary>
    public void SetAllPerfect()
    {
        for (int i = 0; i < listNote.Count; ++i)
        {
            if(listNote[i].gameObject.activeInHierarchy)
                listNote[i].bPerfect = true;
        }
    }

    /// <summary>
    /// Starts playback and arms Update. fLastBeat is reset so beat-edge detection starts fresh on
    /// the new track.
    /// </summary>
    public void OnReadyToPlay()
    {
        rhythmTool.Play();
        fLastBeat = 0;
        initialized = true;
    }

    public void OnEndOfSong()
    {
        NextSong();
    }

    /// <summary>
    /// Update does nothing while initialized is false; OnReadyToPlay sets it again once playback
    /// restarts.
    /// </summary>
    private void NextSong()
    {
        initialized = false;
        rhythmTool.Repeat(acMusic[nMusic]);
    }

    /// <summary>
    /// Places a monster into the first inactive of the three monster slots. When all three are busy
    /// the id is queued in listReserve and false is returned. A boss turns the screen outline red;
    /// DeadMonster restores cyan when a boss dies.
    /// </summary>
    bool CreateMonster(short sID, bool bRand = false, bool bBoss = false)
    {
        Unit unit = null;
        for(int i = 0; i < 3; ++i)
        {
            if(listMonster[i].gameObject.activeInHierarchy)
                continue;

            unit = listMonster[i];
            break;
        }

        if(unit == null)
        {
            listReserve.Add(sID);
            return false;
        }

        unit.gameObject.SetActive(true);
        unit.SetCharacter(sID, bBoss, nInfi);

        if(bBoss)
        {
            imgOutline[0].color = imgOutline[1].color = imgOutline[2].color = imgOutline[3].color = new Color(1f, 0f, 0, 0.7f);
        }

        return true;
    }

    /// <summary>
    /// Spawns a line object from the pool. When none is free it clones listLineObj[0] under the
    /// same parent, so the list must start with at least one entry. With bRand the id is a random
    /// value from 0 to 4, because the int Random.Range excludes its upper bound.
    /// </summary>
    void CreateItem(CALMENO.LineObj eObj, CALMENO.Position ePos, short sID, bool bRand, float fPow = 0)
    {
        LineObject item = null;
        for(int i = 0; i < listLineObj.Count; ++i)
        {
            if(listLineObj[i].gameObject.activeInHierarchy)
                continue;

            item = listLineObj[i];
            break;
        }

        if(item == null)
        {
            GameObject clone = Instantiate(listLineObj[0].gameObject);
            clone.transform.SetParent(listLineObj[0].gameObject.transform.parent);
            item = clone.GetComponent<LineObject>();
            listLineObj.Add(item);
        }

        item.gameObject.SetActive(true);
        item.SetObject(eObj, ePos, bRand ? (short)UnityEngine.Random.Range(0, 5) : sID, fPow);

    }

    /// <summary>
    /// Handles a death. A hero death goes to GameOver, and an already inactive monster is ignored,
    /// so repeated calls for one death do nothing. Otherwise it plays death effects in the
    /// monster's lane and awards score and gold. It then frees the slot, lets one reserved monster
    /// in, advances the stage on a boss kill, nudges gold-type pets and picks a new target.
    /// </summary>
    public void DeadMonster(Unit mon)
    {
        if(mon.bHero)
        {
            GameOver();
            return;
        }

        if (!mon.gameObject.activeInHierarchy)
            return;

        Transform tr = psSoul[(int)mon.ePos].transform;

        psDead[(int)mon.ePos].transform.localPosition = psGold[(int)mon.ePos].transform.localPosition = tr.localPosition = mon.transform.localPosition;
        psGold[(int)mon.ePos].transform.localScale = psDead[(int)mon.ePos].transform.localScale = psSoul[(int)mon.ePos].transform.localScale = mon.transform.localScale;

        short sPlayer = Info.save.sEquipUnit;
        // Unit 6 cameo: 10% chance, only while the player is more than 30 HP below max. When
        // equipped, unit 6 takes the same soul-and-heal path on every kill.
        if(bRangers[6] && player.fHP + 30f < player.fMaxHP && UnityEngine.Random.Range(0,100) < 10)
        {
            sPlayer = 6;
            ShowRangers(sPlayer);
            bRangers[6] = false;
        }

        if(sPlayer == 6)
            psSoul[(int)mon.ePos].Play();
        else
            psDead[(int)mon.ePos].Play();

        nDef = 0;

        psGold[(int)mon.ePos].Play();
        
        // Kill score is maxHP * (pow + 1) * (1 + eKScore%). For example, 100 HP, pow 1 and eKScore
        // 20 give 240, which difficulty 3 raises to 600 below. AddScore is called without bMul, so
        // the difficulty multiplier is not applied twice.
        int nResult = (int)(mon.fMaxHP * (mon.fPow + 1) * (1f + player.fStat[(int)CALMENO.Stat.eKScore] * 0.01f));
        if(sPlayer == 6)
        {
            CALMENO.UnitData unit6 = BData.GetUnit(6);
            // Unit 6 scales the kill score with combo. With fSp2 + grow * level = 15 and combo 40,
            // the factor is 1 + 15 * 40 * 0.001 = 1.6.
            nResult = (int)(nResult * (1 + (unit6.fSp2 + unit6.fSp2Grow * Info.GetPlayerUnit(6).nLevel) * nCombo * 0.001f));
            OnPlayerSkill(6, mon);
        }

        switch (Info.nDifficult)
        {
            case 0:
                break;
            case 1:
                nResult = (int)(nResult * 1.5f);
                break;
            case 2:
                nResult *= 2;
                break;
            case 3:
                nResult = (int)(nResult * 2.5f);
                break;
        }

        AddScore(nResult);
        // Gold is the monster's base gold plus the flat eKillGold stat; the percentage gold stat
        // is applied only in GameOver.
        nGold += (BData.GetMonster(mon.sID).nGold + (int)player.fStat[(int)CALMENO.Stat.eKillGold]);

        // The slot must be freed before the reserve check, or CreateMonster would find every slot
        // still busy.
        mon.gameObject.SetActive(false);

        if (listReserve.Count > 0)
            if(CreateMonster(listReserve[0]))
                listReserve.RemoveAt(0);

        if(mon.bBoss)
        {
            stat.nBoss++;
            RefreshStage((short)(sStage + 1));
            // Each boss kill drops a recovery item in the center lane after the next stage begins.
            CreateItem(CALMENO.LineObj.eLineItem, CALMENO.Position.eCenter, (short)CALMENO.Special.eRecovery, false);
        }
        else
            stat.nMon++;

	    switch(pet.skill)
	    {
		    case CALMENO.PetSkill.eGold:
		    case CALMENO.PetSkill.eGoldWave:
		    case CALMENO.PetSkill.eSilver:
				pet.NextTurn(3);
			    break;
	    }

        if (mon.bBoss)
        {
            imgOutline[0].color = imgOutline[1].color = imgOutline[2].color = imgOutline[3].color = new Color(0f, 1f, 1f, 0.7f);
        }

        RefreshTarget();
    }

    /// <summary>
    /// Makes the first active, fighting monster in slot order the Target and tells each fighting
    /// monster whether it is the target. Inactive or non-fighting monsters are skipped, keep their
    /// previous target flag and are not counted in nBattle. With no fighting monster, Target stays
    /// null.
    /// </summary>
    void RefreshTarget()
    {
        Target = null;

        nBattle = 0;
        bool bAlready = false;
        for(int i = 0; i < 3; ++i)
        {
            if(!listMonster[i].gameObject.activeInHierarchy)
                continue;

            if(!listMonster[i].bFight)
                continue;

            if(!bAlready)
            {
                Target = listMonster[i];
            }
            bAlready = true;

            nBattle++;

            listMonster[i].SetTarget(Target == listMonster[i]);
        }
    }

    /// <summary>
    /// Counts active, fighting monsters without touching Target, and refreshes the nBattle cache as
    /// a side effect.
    /// </summary>
    int nBattleMonster
    {
        get
        {
            nBattle = 0;
            for(int i = 0; i < 3; ++i)
            {
                if(!listMonster[i].gameObject.activeInHierarchy)
                    continue;

                if(!listMonster[i].bFight)
                    continue;

                nBattle++;
            }

            return nBattle;
        }
    }

    bool IsThereMonster()
    {
        for(int i = 0; i < 3; ++i)
        {
            if(listMonster[i].gameObject.activeInHierarchy)
                return true;
        }

        return false;
    }

    public bool IsThereBoss()
    {
        for (int i = 0; i < 3; ++i)
        {
            if(!listMonster[i].gameObject.activeInHierarchy)
                continue;

            if (listMonster[i].bBoss)
                return true;
        }

        return false;
    }
    
	/// <summary>
	/// Previous frame's value of 1 - BeatTimer. A beat is taken on the frame where the new value
	/// drops below it.
	/// </summary>
	float fLastBeat;
	/// <summary>
	/// Per-frame driver, idle until OnReadyToPlay sets initialized. It eases the score and gold
	/// labels and detects beats to step the stage intro and spawn notes. It also pulses UI with the
	/// beat and scrolls the floor.
	/// </summary>
	protected override void Update()
	{
        base.Update();

		if(!initialized)
			return;

        if(Input.GetKeyDown(KeyCode.Escape) && focused == this)
        {
            OnPause(true);
        }

        if(fScore != nScore)
        {
            // Each frame closes at least 1 plus 5 * deltaTime of the gap, capped at the target. A
            // gap of 1000 at 60 fps moves about 84 on the first frame. If the total drops, as
            // ScoreToCoin does, Min snaps the display straight down.
            fScore = Mathf.Min(fScore + 1 + (nScore - fScore) * 5 * Time.deltaTime, nScore);
            textScore.text = fScore.ToString("###############0");
        }
        if(fGold != nGold)
        {
            fGold = Mathf.Min(fGold + 1 + (nGold - fGold) * 5 * Time.deltaTime, nGold);
            textGold.text = fGold.ToString("###############0");
        }

		float x = rhythmTool.BeatTimer();

        float inv = 1 - x;
        bool bDontCreate = false;
        if(fLastBeat > inv)
        {
            StageBeat();

            // No note is spawned on the first beat after a new song, during a first stage's intro
            // before eProcess, or within 90 frames of the song's end.
            if(bFirst)
            {
                bFirst = false;
                bDontCreate = true;
            }

            if (sStageFactor == 1 && eState != CALMENO.StageState.eProcess)
            {
                bDontCreate = true;
            }

            if (rhythmTool.CurrentFrame + 90 > rhythmTool.TotalFrames)
            {
                bDontCreate = true;
            }

            if (!bDontCreate)
            {
                NoteElt elt = GetNote();
                elt.gameObject.SetActive(true);
                // The note is golden when the pet has the gold-note skill and it is ready, which
                // then starts its cooldown. Speed and end position come from the current stage.
                elt.SetNote(true, inv, pet.skill == CALMENO.PetSkill.eGoldNote && pet.Ready(), 
                    BData.GetStage(sStage).nNoteSpd, BData.GetStage(sStage).nNoteMax);
                if(pet.skill == CALMENO.PetSkill.eGoldNote && pet.Ready())
                    pet.Cooldown();

                CalcDanger();
            }
        }

        // Squaring the beat phase sharpens the pulse. At x = 0.5 it becomes 0.25, so the beat icon
        // scales to 1.1 and monsters to 1.02 by 1.03. After the 0.2 factor, buttons and player
        // scale to 1.05.
        x *= x;

        imgBeat.transform.localScale = Vector3.one * (1 + x * 0.4f);

        for(int i = 0; i < listMonster.Length; ++i)
        {
            listMonster[i].imgChar.rectTransform.localScale = new Vector3(1 + x * 0.08f, 1 + x * 0.12f, 1);
        }

        rtOutline.localScale = new Vector3(1.02f - 0.05f * x, 1.012f - 0.03f * x, 1);

        x *= 0.2f;

        rtButton[0].localScale = rtButton[1].localScale = rtButton[2].localScale = rtButton[3].localScale = new Vector3(1 + x, 1 + x, 1);
        player.rtChar.localScale = new Vector3(1 + x, 1 + x, 1);

        // fFloor keeps accumulating while another page has focus; only the material update is
        // skipped.
        fFloor += x * (fSpecial[(int)CALMENO.Special.eCharge] > 0 ? 3 : 1);
        if(focused == this)
        {
		    UpdateFloor(fFloor);
        }
        fLastBeat = inv;
	}

	NoteElt GetNote()
	{
		for(int i = 0; i < listNote.Count; ++i)
		{
			if(listNote[i].gameObject.activeInHierarchy)
				continue;
			return listNote[i];
		}
        GameObject objNote = GameObject.Instantiate(prefabNote);
        BUtil.SetParent(objNote.transform as RectTransform, rtList);
		listNote.Add(objNote.GetComponent<NoteElt>());
		return objNote.GetComponent<NoteElt>();
	}

	/// <summary>
	/// Judges a button press against the most advanced active note inside the bad window. Ties in
	/// fPos go to the later list entry. The window scales with fPow = 1 + eTiming% + fever * 0.1,
	/// for example 1.1 with fever 1 and no timing stat. Trait factors widen only the great and
	/// perfect bands. Past the perfect band, a late press grades great up to NOTE_MISS and good
	/// beyond.
	/// </summary>
	public void ClickNote(int nAct)
	{
		CALMENO.Action eAct = (CALMENO.Action)nAct;

		NoteElt note = null;
		float fPos = 0;

		// If no note qualifies the method returns without resolving anything, but eAdj stays at
		// bad for later readers such as UseSkill and UserDamage.
		eAdj = CALMENO.Adjust.eBad;

        // Only actions 1 to 4 have a push effect, indexed from 0.
        if (nAct >= 1 && nAct <= 4)     psBtnPush[nAct - 1].Play();

        float fPow = 1 + player.fStat[(int)CALMENO.Stat.eTiming] * 0.01f;
        fPow += fFever * 0.1f;

		for (int i = 0; i < listNote.Count; ++i)
		{
			if (!listNote[i].gameObject.activeInHierarchy)
				continue;

			if (fPos > listNote[i].fPos)
				continue;

            if (listNote[i].fPos < listNote[i].nMax - Info.NOTE_BAD)
				continue;

			if (listNote[i].fPos < listNote[i].nMax - Info.NOTE_GOOD * fPow)
			{
				eAdj = CALMENO.Adjust.eBad;
			}
			else if (listNote[i].fPos < listNote[i].nMax - (Info.NOTE_COOL * fPow + Info.GetTraitFactor(CALMENO.Trait.eGAdjust)))
			{
				eAdj = CALMENO.Adjust.eGood;
			}
			else if (listNote[i].fPos < listNote[i].nMax - (Info.NOTE_PERFECT * fPow + Info.GetTraitFactor(CALMENO.Trait.ePAdjust)))
			{
				eAdj = CALMENO.Adjust.eGreat;
			}
            else if (listNote[i].fPos <= listNote[i].nMax + (Info.NOTE_PERFECT * fPow + Info.GetTraitFactor(CALMENO.Trait.ePAdjust)))
			{
				eAdj = CALMENO.Adjust.ePerfect;
			}
            else if (listNote[i].fPos <= listNote[i].nMax + Info.NOTE_MISS)
            {
                eAdj = CALMENO.Adjust.eGreat;
            }
			else
			{
				eAdj = CALMENO.Adjust.eGood;
			}

			fPos = listNote[i].fPos;
			note = listNote[i];
		}

		if(note == null)
			return;

		ProcessNote(note, eAct);
	}

	/// <summary>
	/// Shows only the judgement label matching the index, plays its particle and pops the label
	/// from 0.2 to full scale.
	/// </summary>
	void ShowAdjustFX(CALMENO.Adjust _eAdj)
	{
		for (int i = 0; i < goAdj.Length; ++i)
		{
			goAdj[i].SetActive(_eAdj == (CALMENO.Adjust)i);
		}

        psAdj[(int)_eAdj].Play();

		rtAdj.localScale = Vector3.one * 0.2f;
		LeanTween.scale(rtAdj, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
	}

	/// <summary>
	/// Resolves one note: retires it, records the judgement and applies the action. Then it takes
	/// rhythm drain and runs NextTurn. bCalcMove false, used by ClearNote, keeps the field still.
	/// </summary>
	void ProcessNote(NoteElt note, CALMENO.Action _eAct, bool bCalcMove = true)
	{
        note.SetNote(false, 0f, false, 150, 600);

        if (_eAct == CALMENO.Action.eDefence)
            nDef++;
        else if (_eAct == CALMENO.Action.eAttack)
            nDef = 0;
        else
            nDef--;

        for(int i = 0; i < psNote.Length; ++i)
        {
            psNote[i].transform.localPosition = note.imgNote[i].transform.localPosition;
            psNote[i].Play();
        }

        // The raw judgement is counted before a perfect override, so stat.nAdj holds what was
        // actually hit while Info.nAdjCount records the final judgement.
        stat.nAdj[(int)eAdj]++;
		if (note.bPerfect || CheckSpecial(CALMENO.Special.ePerfectAll))
		{
			eAdj = CALMENO.Adjust.ePerfect;
		}
        // This is the running perfect total of the run, so stat.nMaxPerfect tracks that total.
        nMaxPerfect = stat.nAdj[(int)CALMENO.Adjust.ePerfect];
        if (nMaxPerfect > stat.nMaxPerfect)
            stat.nMaxPerfect = nMaxPerfect;

		ShowAdjustFX(eAdj);

        bDefSc = false;
        eAct = _eAct;
        strPlaySound = string.Empty;
		if (eAdj != CALMENO.Adjust.eMiss)
		{
			// Perfect and great add 1 + 0.5 * difficulty TP exp, so 2 on difficulty 2. Every
			// non-miss adds one battle exp.
			if(eAdj == CALMENO.Adjust.ePerfect || eAdj == CALMENO.Adjust.eGreat)
			{
                Info.fBattleTPExp += 1 + 1 * (Info.nDifficult * 0.5f);
			}
			Info.nBattleExp++;

            bDef = (eAct == CALMENO.Action.eDefence);

            if (CheckSpecial(CALMENO.Special.eGoldenTime))
            {
                // Golden time pays 25 + round((level + 1) * 0.75) gold per note, for example 33 at
                // level 10.
                nGold += 25 + Mathf.RoundToInt((Info.nLevel + 1) * 0.75f);
                psGold[3].Play();
            }

            switch (eAct)
			{
			case CALMENO.Action.eAttack:
                bool bSpecial = false;
                float fDamage = 0;
                for(int i = 0; i < listMonster.Length; ++i)
                {
                    if(!listMonster[i].gameObject.activeInHierarchy)
                        continue;

                    if(listMonster[i] != Target)
                        continue;

                    // A target ready to counter turns the swing against the player: it deals the
                    // monster's nPower as damage and skips the player's attack.
                    if(listMonster[i].ReadyCounter())
                    {
                        bSpecial = true;
                        fDamage = BData.GetMonster(listMonster[i].sID).nPower;
                    }
                }

				if(Target != null && !bSpecial)
				{
					stat.nAtk++;

                    switch (eAdj)
                    {
                        case CALMENO.Adjust.ePerfect:
                            PlaySound("SlashCool01");
                            break;
                        case CALMENO.Adjust.eGreat:
                            PlaySound("SlashCool0" + UnityEngine.Random.Range(2, 4));
                            break;
                        case CALMENO.Adjust.eGood:
                            PlaySound("SlashGood0" + UnityEngine.Random.Range(1, 4));
                            break;
                        case CALMENO.Adjust.eBad:
                            PlaySound("SlashBad01");
                            break;
                    }

                    // Hit damage comes from GetDamage and is then modified by pet skills and
                    // crits. Combo crit adds min(combo * 0.1, pet power) to the crit chance. A
                    // forced crit triples damage and a crit adds eCrDmg%: base 50 with eCrDmg 50
                    // becomes 75, or 225 when forced. The attack pet can double the result again.
                    float damage = GetDamage(eAdj, Target.bBoss);
					float fCri = player.fStat[(int)CALMENO.Stat.eCrRate];
                    if(pet.skill == CALMENO.PetSkill.eComboCri)
                    {
                        fCri += Mathf.Min(nCombo * 0.1f, pet.nPower);
                    }
                    bool bCri = UnityEngine.Random.Range(0, 100) < fCri;
                    if(pet.skill == CALMENO.PetSkill.eMustCri && pet.Ready())
                    {
                        bCri = true;
                        pet.Cooldown();
                        damage *= 3;
                    }
                    if(bCri)
					{
						damage *= 1f + player.fStat[(int)CALMENO.Stat.eCrDmg] * 0.01f;
                        if(pet.skill == CALMENO.PetSkill.eCriCombo && UnityEngine.Random.Range(0, 100) < pet.nPower)
                        {
                            AddCombo(10, true);
                            pet.Cooldown();
                        }
					}

				    if(pet.skill == CALMENO.PetSkill.eAttack && UnityEngine.Random.Range(0, 100) < pet.nPower)
				    {
					    damage *= 2f;
					    pet.Cooldown();
				    }

                    MonsterDamage(Target, damage, bCri);
                    if (bCri)
                    {
                        // Both crit cameos share one roll. Unit 12 needs a fighting monster and a
                        // roll under 10. Unit 15 is checked only when 12 did not fire, and needs
                        // three fighting monsters and a roll under 50.
                        int nRand = UnityEngine.Random.Range(0, 100);
                        player.DoCritical();
                        if (bRangers[12] && nBattleMonster > 0 && nRand < 10)
                        {
                            bRangers[12] = false;
                            ShowRangers(12);
                            OnPlayerSkill(12);
                        }
                        else if(bRangers[15] && nBattleMonster > 2 && nRand < 50)
                        {
                            bRangers[15] = false;
                            ShowRangers(15);
                            OnPlayerSkill(15);
                        }
                    }

                    if(pet.skill == CALMENO.PetSkill.eFireBall)
                    {
                        OnPetSkill(pet.skill);
                    }
				}
                else if(bSpecial)
                {
                    UserDamage(fDamage);
                }
                else
                {
                    strPlaySound = "Walk" + nWalk.ToString("00");
                }

                player.DoAttack();
				break;
			case CALMENO.Action.eLeft:
			case CALMENO.Action.eRight:
				{
					stat.nMove++;
					// The pet follows only when the player ends in a side lane; ending in the
					// center leaves it in place.
					player.MoveTo(eAct == CALMENO.Action.eLeft);
					if(player.ePos == CALMENO.Position.eLeft)
					{
						pet.Move(true);
					}
					else if(player.ePos == CALMENO.Position.eRight)
					{
						pet.Move(false);
					}

                    strPlaySound = "Walk" + nWalk.ToString("00");

                    // For unit 8 a move also counts as defending, so UseSkill can treat a dodge as
                    // a parry.
                    if (player.sID == 8)
                    {
                        bDef = true;
                    }
				}
				break;
			}
            bDefSc = false;
		}
		else
        {
            PlaySound("Miss");
            bDef = false;
		}

        // Final judgement counts persist in Info; the raw count went to stat above.
        Info.nAdjCount[(int)eAdj]++;

        UserRhythmDmg();

        NextTurn(note.bGold, bCalcMove);
	}

    /// <summary>
    /// Attack damage: base stat, plus stage number * 0.5 * eSAtk, plus eRAtk * judgement factor,
    /// plus (eCAtk + 1) * combo * 0.005. The sum is multiplied by fever. Example: 10 + 4 * 0.5 * 2
    /// + 20 * 1 + 1 * 100 * 0.005 = 34.5, tripled by fever 3 to 103.5. Unit 12's active skill
    /// triples it again. The boss bonus of 1 + atk start items is added after all multipliers.
    /// </summary>
    float GetDamage(CALMENO.Adjust _adj, bool bBoss)
    {
        float fDmg = player.fStat[(int)CALMENO.Stat.eBAtk];
        fDmg += sStageFactor * 0.5f * player.fStat[(int)CALMENO.Stat.eSAtk];
        fDmg += player.fStat[(int)CALMENO.Stat.eRAtk] * fAdjDmg[(int)_adj];
        fDmg += (player.fStat[(int)CALMENO.Stat.eCAtk] + 1) * nCombo * 0.005f;
        if (fFever > 0)
        {
            fDmg *= fFever;
        }

        if (player.sID == 12 && nPlayerSkill[12] > 0)   fDmg *= 3;
		fDmg += bBoss ? 1 + Info.save.nStartItem[(int)CALMENO.StartItem.eAtk] : 0;

        return fDmg;
    }

	/// <summary>
	/// Acts on a line object by kind. A monster takes dash damage and may become the target. An
	/// item applies only if it shares the player's lane, but is removed and counted either way. A
	/// projectile in the player's lane hurts unless charge, evasion or invincibility applies.
	/// </summary>
	public void LineApproach(LineObject obj)
	{
		switch (obj.eObj)
		{
		case CALMENO.LineObj.eMonster:
            Unit mon = obj as Unit;
            // The boss tutorial is shown once, only on difficulty 2, and pauses the music.
            if (mon.bBoss && PlayerPrefs.GetInt("BattleTutorialBoss", 0) == 0 && Info.nDifficult == 2)
            {
                PlayerPrefs.SetInt("BattleTutorialBoss", 1);
                AddPage("PopupTutorial");
                PopupTutorial.obj.SetPhase(3, 3);
                rhythmTool.audioSource.Pause();
            }
            // Dash damage is eDashDmg times 3 during charge, times the judgement factor of the
            // last resolved note.
            float fDash = player.fStat[(int)CALMENO.Stat.eDashDmg] * (CheckSpecial(CALMENO.Special.eCharge) ? 3 : 1) * fAdjDmg[(int)eAdj];
            if (fDash > 0)
            {
                MonsterDamage(mon, fDash);
                PlaySound("SlashCool0" + UnityEngine.Random.Range(2, 4));
            }
            if (Target == null)
            {
                RefreshTarget();
            }
			break;
		case CALMENO.LineObj.eLineItem:
			if (obj.ePos == player.ePos)
			{
                switch((CALMENO.Special)obj.sID)
                {
                    case CALMENO.Special.eCharge:
                    case CALMENO.Special.eInvincible:
                    case CALMENO.Special.ePerfectAll:
                    case CALMENO.Special.eGoldenTime:
                        SetSpecial((CALMENO.Special)obj.sID);
                        PlaySound("ItemCollect");
                        break;
                    case CALMENO.Special.eRecovery:

                        PlaySound("Recovery");
                        // Recovery heals 30 plus the trait bonus, and UserDamage then scales the
                        // heal by the eHeal stat.
                        UserDamage(-(30f + Info.GetTraitFactor(CALMENO.Trait.eSpRecovery)));
                        break;
                    case CALMENO.Special.eSilver:

                        PlaySound("Coin");
                        nGold += 10;
                        break;
                    case CALMENO.Special.eGold:

                        PlaySound("Coin");
                        nGold += 25;
                        break;
                    case CALMENO.Special.eBubble:

                        PlaySound("Recovery");
                        // Unit 16 gets heal and score from its unit data. Others get a fixed 10 HP
                        // and 2000 score. Neither score uses the difficulty multiplier.
                        if (Info.save.sEquipUnit == 16)
                        {
                            CALMENO.UnitData unit16 = BData.GetUnit(16);
                            int nLevel = Info.GetPlayerUnit(16).nLevel;
                            UserDamage(-(unit16.fSp2 + unit16.fSp2Grow * nLevel));
                            AddScore((int)(unit16.fSp1 + unit16.fSp1Grow * nLevel));
                        }
                        else
                        {
                            UserDamage(-10);
                            AddScore(2000);
                        }
                        psWaterGet[(int)obj.ePos].Play();
                        break;
                }

                // Coin pickups show no alarm; every other kind, including unlabeled ones, triggers
                // ShowSpecial.
                if(obj.sID != (short)CALMENO.Special.eSilver && obj.sID != (short)CALMENO.Special.eGold)    ShowSpecial((CALMENO.Special)obj.sID);
				psGet[(int)obj.ePos].Play();
			}
			stat.nSpecial++;
			obj.gameObject.SetActive(false);
			break;
		case CALMENO.LineObj.eProjectile:
			if (obj.ePos == player.ePos && !CheckSpecial(CALMENO.Special.eCharge))
			{
                // Random.Range(0, 100) > eEvade means an eEvade of 30 dodges about 31% of hits. A
                // dodge or invincibility plays the guard effect instead.
                if (UnityEngine.Random.Range(0, 100) > player.fStat[(int)CALMENO.Stat.eEvade] && !CheckSpecial(CALMENO.Special.eInvincible))
                {
                    psProj[(int)obj.ePos].Play();
                    PlaySound("Explode");
                    UserDamage(obj.fPow);
                }
                else
                {
                    player.psGuard.Play();
                }
			}
            else
            stat.nProj++;
            
            obj.gameObject.SetActive(false);
			break;
        default:
            break;
		}
	}

    public void MissNote(NoteElt elt)
    {
        // A flagged perfect note counts as a perfect even when missed; otherwise it is a miss with
        // no action.
        eAdj = elt.bPerfect ? CALMENO.Adjust.ePerfect : CALMENO.Adjust.eMiss;
        ProcessNote(elt, CALMENO.Action.eNone);
    }

    /// <summary>
    /// During perfect-all, resolves the note as a perfect attack and returns true; otherwise
    /// returns false and leaves the note alone.
    /// </summary>
    public bool AutoNote(NoteElt elt)
    {
        if (CheckSpecial(CALMENO.Special.ePerfectAll))
        {
            eAdj = CALMENO.Adjust.ePerfect;
            ProcessNote(elt, CALMENO.Action.eAttack);
            return true;
        }

        return false;
    }

	#region Special Item
    public float GetSpecial(CALMENO.Special eSpe)
    {
        return fSpecial[(int)eSpe];
    }

	public bool CheckSpecial(CALMENO.Special eSpe)
	{
        return fSpecial[(int)eSpe] > 0;
	}

    /// <summary>
    /// Starts or extends a timed special, with fDur counted in moving turns. Instant kinds such as
    /// recovery, coins and bubble skip the effect block but still get a duration below. Charge
    /// lifts fever to at least 3. The duration only rises: 10 base + 2 trait + 3 item gives 15, and
    /// a remaining 20 stays 20.
    /// </summary>
    public void SetSpecial(CALMENO.Special eSpe, float fDur = 10)
    {
        switch(eSpe)
        {
            case CALMENO.Special.eRecovery:
            case CALMENO.Special.eSilver:
            case CALMENO.Special.eGold:
            case CALMENO.Special.eBubble:
                break;
		    case CALMENO.Special.eCharge:
                fFever = fFever < 3 ? 3 : fFever;
                fDur += Info.GetTraitFactor(CALMENO.Trait.eSpCharge);
                psRush.Play();
			    break;
		    case CALMENO.Special.eGoldenTime:
                psGolden.Play();
                fDur += Info.GetTraitFactor(CALMENO.Trait.eSpGolden);
			    break;
		    case CALMENO.Special.eInvincible:
                psInvincible.Play();
                fDur += Info.GetTraitFactor(CALMENO.Trait.eSpInvincible);
			    break;
		    case CALMENO.Special.ePerfectAll:
                psPerfect.Play();
                fDur += Info.GetTraitFactor(CALMENO.Trait.eSpPerfect);
                break;
        }
        if(fSpecial[(int)eSpe] < fDur + (Info.bItemDuration ? 3f : 0))
        fSpecial[(int)eSpe] = fDur + (Info.bItemDuration ? 3f : 0);
        RefreshPitch();
    }
	#endregion

    /// <summary>
    /// Stage pitch times tempo, plus 0.2 during charge. Stage pitch 1 with tempo 1.2 and charge
    /// plays at 1.4.
    /// </summary>
    private void RefreshPitch()
    {
        rhythmTool.audioSource.pitch = BData.GetStage(sStage).fPitch * fPitch + (CheckSpecial(CALMENO.Special.eCharge) ? 0.2f : 0);
    }

    /// <summary>
    /// Each call shifts tempo by 0.1 * i within 1 to 2. The local name hides the property, so
    /// this.fPitch is used to reach the badge setter.
    /// </summary>
    public void ChangeTempo(int i)
    {
        Info.PlaySound("Button_C");
        float fPitch = 0.1f * i;
        this.fPitch = Mathf.Clamp(this.fPitch + fPitch, 1, 2);

        RefreshPitch();
    }

	/// <summary>
	/// Ends a turn. On moving turns it runs unit 17's strikes, moves the world, counts down timers
	/// and may drop a projectile. It then settles fever, parry effects, combo and rhythm score.
	/// Cameos, the deferred sound and a danger refresh come last.
	/// </summary>
	private void NextTurn(bool bGold, bool bCalcMove = true)
	{
        bool bCri = false;
        ++nTurn;
        if(nPlayerSkill[17] > 0)
        {
            CALMENO.UnitData unit17 = BData.GetUnit(17);
            int nLevel = Info.GetPlayerUnit(17).nLevel;
            bool bSound = false;
            // Each living monster gets its own great-judgement hit scaled by fSp2% and its own
            // crit roll. The thunder effect is placed 256 units times the monster's y scale below
            // it.
            for(int i = 0; i < listMonster.Length; ++i)
            {
                if(!listMonster[i].gameObject.activeInHierarchy)
                    continue;
                if(listMonster[i].fHP <= 0)
                    continue;

                float damage = GetDamage(CALMENO.Adjust.eGreat, listMonster[i].bBoss);
                damage *= (unit17.fSp2 + unit17.fSp2Grow * nLevel) * 0.01f;
                bCri = UnityEngine.Random.Range(0, 100) < player.fStat[(int)CALMENO.Stat.eCrRate];
                if(bCri)
                {
                    damage *= 1f + player.fStat[(int)CALMENO.Stat.eCrDmg] * 0.01f;
                }
                psThunder[(int)listMonster[i].ePos].transform.localScale = listMonster[i].transform.localScale;
                psThunder[(int)listMonster[i].ePos].transform.localPosition = listMonster[i].transform.localPosition - new Vector3(0, 256 * listMonster[i].transform.localScale.y, 0);
                psThunder[(int)listMonster[i].ePos].Play();
                MonsterDamage(listMonster[i], damage, bCri);

                bSound = true;
            }

            if (bSound)
                Info.PlaySound("LightExplode");
        }

		// The base move is 250, doubled by charge and scaled by eSpeed%; eSpeed 20 under charge
		// gives 600. The world distance uses the full value. Monsters lose a third per cached
		// fighting monster, so three fighting monsters freeze them. Line objects always move a
		// flat 250.
		float fMove = 250f;
		float fMove2 = fMove;
        if (CheckSpecial(CALMENO.Special.eCharge))
        {
            fMove2 *= 2;
        }
        fMove2 *= 1f + player.fStat[(int)CALMENO.Stat.eSpeed] * 0.01f;

        if (bCalcMove)
        {
            if (fMove2 != 0)
            {
                MoveDist(fMove2);

                if (nBattle > 0)
                    fMove2 -= fMove2 * nBattle / 3f;
            }

            for (int i = 0; i < listMonster.Length; ++i)
            {
                if (!listMonster[i].gameObject.activeInHierarchy)
                    continue;
                
                listMonster[i].NextTurn(fMove2, nPlayerSkill[12] > 0);
            }

            for (int i = 0; i < listLineObj.Count; ++i)
            {
                if (!listLineObj[i].gameObject.activeInHierarchy)
                    continue;

                listLineObj[i].NextTurn(fMove, nPlayerSkill[12] > 0);
            }

            // Timed specials count down one per moving turn. On reaching zero their effect stops,
            // and charge also restores the song pitch.
            for(int i = 0; i < fSpecial.Length; ++i)
            {
                if(fSpecial[i] > 0)
                {
                    fSpecial[i]--;
                    if(fSpecial[i] <= 0)
                    {
                        switch((CALMENO.Special)i)
                        {
                            case CALMENO.Special.eCharge:
                                psRush.Stop();
                                RefreshPitch();
                                break;
                            case CALMENO.Special.eGoldenTime:
                                psGolden.Stop();
                                break;
                            case CALMENO.Special.eInvincible:
                                psInvincible.Stop();
                                break;
                            case CALMENO.Special.ePerfectAll:
                                psPerfect.Stop();
                                break;
                        }
                    }
                }
            }

            for(int i = 0; i < nPlayerSkill.Length; ++i)
            {
                if(nPlayerSkill[i] > 0)
                {
                    nPlayerSkill[i]--;

                    if(nPlayerSkill[i] <= 0)
                    {
                        if(i == 12)
                        {
                            psSnow.Stop();
                        }
                        if(i == 13)
                        {
                            psCharm.Stop();
                        }
                        if(i == 14)
                        {
                            psVamp.Stop();
                        }
                        if(i == 17)
                        {
                            psLight.Stop();
                        }
                    }
                }
            }

            for(int i = 0; i < nPetSkill.Length; ++i)
            {
                if(nPetSkill[i] > 0)
                {
                    nPetSkill[i]--;

                    if(i == (int)CALMENO.PetSkill.eWaterShield && nPetSkill[i] <= 0)
                    {
                        psWaterShield.Stop();
                    }
                }
            }

		    pet.NextTurn(1);
		    RefreshSpecial();

            nProj++;
            // A random-lane projectile with power stage pitch * 50 drops once nProj passes max(5,
            // stage nProjectile - nInfi). With 8 and nInfi 1 that is every 8th moving turn. No
            // projectile drops while a boss is present, but the counter still resets.
            if (nProj > Mathf.Max(5, BData.GetStage(sStage).nProjectile - nInfi))
            {
                nProj = 0;
                if (!IsThereBoss())
                {
                    CreateItem(CALMENO.LineObj.eProjectile, (CALMENO.Position)UnityEngine.Random.Range(0, 3), 0, true, BData.GetStage(sStage).fPitch * 50);
                }
            }
        }


        // Fever above 1 falls back each turn to 3 under charge or 1 otherwise, so only charge
        // keeps it raised.
        if (fFever > 1)
        {
            if (CheckSpecial(CALMENO.Special.eCharge))
            {
                fFever = 3;
            }
            else
            {
                fFever = 1;
            }
        }

        // Combo is earned for judgements at or after eGood in the CALMENO.Adjust order, unless the
        // defence branch below withholds it.
        bool bAddCombo = eAdj >= CALMENO.Adjust.eGood;

        float fMul = 1;
        // A parry doubles the turn's score. Unit 8 escapes when the parry came from a non-defence
        // action.
        if(bDefSc)
        {
            stat.nDef++;
            if(eAct != CALMENO.Action.eDefence && player.sID == 8)
            {
                player.DoEscape();
            }
            fMul = 2;
            player.psGuard.Play();
            switch(eAdj)
            {
                case CALMENO.Adjust.ePerfect:
                    PlaySound("ParryBest01");
                    break;
                case CALMENO.Adjust.eGreat:
                    PlaySound("ParryCool0" + UnityEngine.Random.Range(1, 3).ToString());
                    break;
                case CALMENO.Adjust.eGood:
                    PlaySound("ParryGood0" + UnityEngine.Random.Range(1, 4).ToString());
                    break;
                case CALMENO.Adjust.eBad:
                    PlaySound("ParryBad01");
                    break;
            }
        }
        else if(bDef && !bDefSc)
        {
            if(nBattleMonster > 0)
            {
                bAddCombo = false;
                fMul = 0;
                strPlaySound = "SwingLarge" + UnityEngine.Random.Range(1, 4).ToString("00");
            }
            else
            {
                strPlaySound = "Walk" + nWalk.ToString("00");
            }
        }

		// Combo gains go through AddCombo's multipliers, a miss calls InitCombo, and a bad takes
		// one off with a floor of 0. Other withheld cases leave the combo unchanged.
		if (bAddCombo)
		{
            AddCombo(1, true, bGold);
		}
        else if (eAdj == CALMENO.Adjust.eMiss)
        {
            InitCombo();
        }
        else if (eAdj == CALMENO.Adjust.eBad)
        {
            nCombo -= nCombo > 0 ? 1 : 0;
        }

        if (nCombo > stat.nMaxCombo)
            stat.nMaxCombo = nCombo;

        // Rhythm score is (5 per rhythm start item + 50 + eRScore) times the judgement's score
        // factor. Unit 7 scales it by missing HP: 40 of 100 HP with rate 50 gives 1 + 0.6 * 50 *
        // 0.01 = 1.3.
        int nResult = (int)((Info.save.nStartItem[(int)CALMENO.StartItem.eRhythm] * 5 + 50 + player.fStat[(int)CALMENO.Stat.eRScore]) * fAdjScore[(int)eAdj]);
        if(player.sID == 7)
        {
            CALMENO.UnitData unit7 = BData.GetUnit(7);
            int nLevel = Info.GetPlayerUnit(7).nLevel;
            nResult = (int)(nResult * (1 + (1 - player.fHP / player.fMaxHP) * (unit7.fSp1 + unit7.fSp1Grow * nLevel) * 0.01f));
        }
        nResult += eAdj == CALMENO.Adjust.ePerfect ? (int)player.fStat[(int)CALMENO.Stat.ePScore] : 0;
        if (UnityEngine.Random.Range(0, 100) < player.fStat[(int)CALMENO.Stat.eCrRate] && Info.GetTrait(CALMENO.Trait.eCrScore) > 0)
        {
            nResult = (int)(nResult * (1f + player.fStat[(int)CALMENO.Stat.eCrDmg] * 0.01f));
        }
        // The combo bonus applies only when combo was earned: combo 200 with eCScore 5 adds 200 *
        // 0.01 * 10 = 20.
        nResult += (int)(bAddCombo ? nCombo * 0.01f * (5 + player.fStat[(int)CALMENO.Stat.eCScore]) : 0);
        nResult += bDef && bDefSc ? (int)player.fStat[(int)CALMENO.Stat.eDScore] : 0;

        // Charge triples the multiplier and a gold note adds 9 unless it is 0. A parry in charge
        // with a gold note gives 2 * 3 + 9 = 15. AddScore then applies the difficulty multiplier.
        if(CheckSpecial(CALMENO.Special.eCharge))    fMul *= 3;
        if(fMul != 0 && bGold)  fMul += 9;
        
        AddScore((int)(nResult * fMul), true);
        
        if(eAdj == CALMENO.Adjust.ePerfect)
        {
            player.DoPerfect();
            // Perfect cameos: unit 4 needs three fighting monsters. Unit 14 needs a 1% roll with
            // HP under half and is checked only when 4 did not fire.
            if (bRangers[4] && nBattleMonster > 2)
            {
                bRangers[4] = false;
                ShowRangers(4);
                OnPlayerSkill(4);
            }
            else if(bRangers[14] && UnityEngine.Random.Range(0, 100) < 1 && player.fHP < player.fMaxHP * 0.5f)
            {
                bRangers[14] = false;
                ShowRangers(14);
                OnPlayerSkill(14);
            }

        }

        if(bDefSc)      player.DoBlock();

        if(bCalcMove)
        {
            int nRand = UnityEngine.Random.Range(0,100);
            player.DoNextTurn(nCombo, nPlayerSkill[player.sID]);
            // Late cameos share one roll and are tried in order 11, 16, 17, each gated by a
            // minimum turn count.
            if(bRangers[11] && nRand < 2 && nTurn > 30)
            {
                bRangers[11] = false;
                ShowRangers(11);
                OnPlayerSkill(11);
            }
            else if(bRangers[16] && player.fHP + 30f < player.fMaxHP && nRand < 1 && nTurn > 40)
            {
                bRangers[16] = false;
                ShowRangers(16);
                OnPlayerSkill(16);
            }
            else if(bRangers[17] && nBattleMonster > 0 && nRand < 1 && nTurn > 50)
            {
                bRangers[17] = false;
                ShowRangers(17);
                OnPlayerSkill(17);
            }
        }

        if(strPlaySound != string.Empty)
            PlaySound(strPlaySound);

        // Contains matches any "Walk" sound, including ones chosen in ProcessNote, so the
        // four-step cycle advances on every walking turn.
        if(strPlaySound.Contains("Walk"))
			nWalk = nWalk >= 4 ? 1 : nWalk + 1;

        if(bCalcMove)   CalcDanger();
	}

	/// <summary>
	/// On a miss or a hit taken, keeps eCLossRate% of the combo, for example 30 of 150 at rate 20.
	/// While waivers remain it spends one and keeps the combo whole.
	/// </summary>
	void InitCombo()
	{
        if (nPrevent <= 0)
        {
            nCombo = (int)(nCombo * player.fStat[(int)CALMENO.Stat.eCLossRate] * 0.01f);
        }
        else
        {
            nPrevent--;
        }
	}

	#region Item Popup
	/// <summary>
	/// Lists each active timed special as label, remaining turns and suffix, one per line, and
	/// yields an empty string when none is active.
	/// </summary>
	void RefreshSpecial()
	{
        string text = string.Empty;
        if (CheckSpecial(CALMENO.Special.eCharge))  text += (text != string.Empty ? "\n" : string.Empty) + BData.GetString("UI0043") + GetSpecial(CALMENO.Special.eCharge).ToString("###0") + BData.GetString("UI0047");
        if (CheckSpecial(CALMENO.Special.eGoldenTime))  text += (text != string.Empty ? "\n" : string.Empty) + BData.GetString("UI0046") + GetSpecial(CALMENO.Special.eGoldenTime).ToString("###0") + BData.GetString("UI0047");
        if (CheckSpecial(CALMENO.Special.eInvincible))	text += (text != string.Empty ? "\n" : string.Empty) + BData.GetString("UI0044") + GetSpecial(CALMENO.Special.eInvincible).ToString("###0") + BData.GetString("UI0047");
        if (CheckSpecial(CALMENO.Special.ePerfectAll))	text += (text != string.Empty ? "\n" : string.Empty) + BData.GetString("UI0045") + GetSpecial(CALMENO.Special.ePerfectAll).ToString("###0") + BData.GetString("UI0047");

        textPlayerSpecial.text = text;
	}

    /// <summary>
    /// Kinds without a label here, such as bubble, slide an empty alarm.
    /// </summary>
    private void ShowSpecial(CALMENO.Special eSpe)
    {
        string text = string.Empty;
        switch(eSpe)
        {
            case CALMENO.Special.eCharge:
                text = BData.GetString("UI0043");
                break;
            case CALMENO.Special.eGoldenTime:
                text = BData.GetString("UI0046");
                break;
            case CALMENO.Special.eInvincible:
                text = BData.GetString("UI0044");
                break;
            case CALMENO.Special.ePerfectAll:
                text = BData.GetString("UI0045");
                break;
            case CALMENO.Special.eRecovery:
                text = BData.GetString("UI0042");
                break;
        }

        ShowAlarm(text);

        RefreshSpecial ();
    }

    /// <summary>
    /// Slides the text in from -900 to center in 0.3 s and out to 900 after 0.7 s while its backing
    /// fades in and out. Tweens on the slot are cancelled first so a reused slot restarts cleanly.
    /// </summary>
    void ShowAlarm(string text)
    {
        textAlarm[nAlarm].text = text;

        LeanTween.cancel(textAlarm[nAlarm].gameObject);
        LeanTween.cancel(imgAlarm[nAlarm].gameObject);

        textAlarm[nAlarm].rectTransform.anchoredPosition = new Vector2(-900, textAlarm[nAlarm].rectTransform.anchoredPosition.y);
        LeanTween.moveX(textAlarm[nAlarm].rectTransform, 0, 0.3f).setEase(LeanTweenType.easeOutExpo);
        LeanTween.moveX(textAlarm[nAlarm].rectTransform, 900, 0.3f).setDelay(0.7f).setEase(LeanTweenType.easeInExpo);

        BUtil.Alpha(imgAlarm[nAlarm], 0);
        LeanTween.alpha(imgAlarm[nAlarm].rectTransform, 1, 0.2f);
        LeanTween.alpha(imgAlarm[nAlarm].rectTransform, 0, 0.2f).setDelay(0.8f);

        nAlarm++;

        if(nAlarm >= textAlarm.Length)
            nAlarm = 0;
    }

    /// <summary>
    /// Puts up the cameo unit's portrait from its sprite name plus "_l". The portrait slides from
    /// past the right edge to center and out past the left after 0.5 s while the panel opens and
    /// closes vertically. Earlier tweens are cancelled so back-to-back cameos restart.
    /// </summary>
    void ShowRangers(short sID)
    {
        imgRangersChar.sprite = RSMgr.GetSprite(BData.GetUnit(sID).strSprite + "_l");

        LeanTween.cancel(imgRangersChar.gameObject);
        LeanTween.cancel(imgRangersPanel.gameObject);
        imgRangersChar.rectTransform.anchoredPosition = new Vector2(Screen.width + 480, 0);
        imgRangersPanel.rectTransform.localScale = new Vector3(1, 0, 1);

        LeanTween.moveX(imgRangersChar.rectTransform, 0, 0.3f).setEase(LeanTweenType.easeOutExpo);
        LeanTween.moveX(imgRangersChar.rectTransform, -(Screen.width + 480), 0.3f).setDelay(0.5f).setEase(LeanTweenType.easeInExpo);
        LeanTween.scaleY(imgRangersPanel.gameObject, 1, 0.3f).setEase(LeanTweenType.easeOutExpo);
        LeanTween.scaleY(imgRangersPanel.gameObject, 0, 0.3f).setDelay(0.6f).setEase(LeanTweenType.easeOutExpo);
    }
	#endregion

	/// <summary>
	/// Adds travel, then spawns every due wave in order. Entries trigger at their distance plus
	/// nInfi * 100 * BASIC_DIST. A boss entry waits until no monster is on the field, and spawning
	/// it snaps fDist back to its trigger so extra travel is discarded. An empty list starts the
	/// next infinite pass.
	/// </summary>
	void MoveDist(float fMove)
	{
		if (!IsThereBoss() && eState == CALMENO.StageState.eProcess)
		{
			fDist += fMove;
		}

		while(listWave.Count > 0)
		{
            CALMENO.WaveData data = listWave[0];

            if(fDist < data.fDist + nInfi * 100 * Info.BASIC_DIST)
                break;

            if (IsThereMonster() && data.bBoss)
                break;

            CreateWave(data);

            if(data.bBoss)
                fDist = data.fDist + nInfi * 100 * Info.BASIC_DIST;

            listWave.RemoveAt(0);
        }

        // The infinite list is reloaded with nInfi raised, so on pass 2 an entry at d fires at d +
        // 200 * BASIC_DIST.
        if(listWave.Count <= 0)
        {
            nInfi++;
            Debug.Log("nInfi : " + nInfi.ToString());
            listWave = new List<CALMENO.WaveData>(BData.listInfiWave);
        }
	}

    /// <summary>
    /// Monster ids are offset by difficulty * 100, so id 5 on difficulty 2 spawns 205. Items go to
    /// the center lane, and projectile entries use their id as both lane and id.
    /// </summary>
    void CreateWave(CALMENO.WaveData data)
    {
        switch(data.eObj)
        {
            case CALMENO.LineObj.eMonster:
                CreateMonster((short)(data.sID + Info.nDifficult * 100), data.bRand, data.bBoss);
                break;
            case CALMENO.LineObj.eLineItem:
                CreateItem(data.eObj, CALMENO.Position.eCenter, data.sID, data.bRand);
                break;
            case CALMENO.LineObj.eProjectile:
                CreateItem(data.eObj, (CALMENO.Position)data.sID, data.sID, data.bRand);
                break;
        }
    }

    /// <summary>
    /// Applies a monster's pattern. Projectile patterns drop shots in lanes 1 to 3 named by digits
    /// in the pattern string, with power 5 + 5 * pow: "13" at pow 2 sends 15-power shots left and
    /// right. Attack patterns are parried, countered, blocked, absorbed by cameos or taken. Other
    /// types end here.
    /// </summary>
    public void UseSkill(Unit mon, short sID, int nPattern)
    {
        CALMENO.SkillData skill = BData.GetSkill(sID);

        if(skill.eType == CALMENO.PatternType.eAttack && bDef)
        {
            bDefSc = true;
        }

        if (skill.eType == CALMENO.PatternType.eProjectile)
        {
            if(skill.strPattern.Length == 0)
            {
                return;
            }
            if(skill.strPattern[nPattern].Contains("1"))
            {
                CreateItem(CALMENO.LineObj.eProjectile, CALMENO.Position.eLeft, sID, false, 5 + mon.fPow * 5);
            }
            if(skill.strPattern[nPattern].Contains("2"))
            {
                CreateItem(CALMENO.LineObj.eProjectile, CALMENO.Position.eCenter, sID, false, 5 + mon.fPow * 5);
            }
            if(skill.strPattern[nPattern].Contains("3"))
            {
                CreateItem(CALMENO.LineObj.eProjectile, CALMENO.Position.eRight, sID, false, 5 + mon.fPow * 5);
            }
        }

		if (skill.eType != CALMENO.PatternType.eAttack)
			return;

        // A counter happens only while defending, on a perfect or a roll under eGCounter times the
        // judgement factor.
        bool bSpecial = ((eAdj == CALMENO.Adjust.ePerfect || 
            UnityEngine.Random.Range(0, 100) < player.fStat[(int)CALMENO.Stat.eGCounter] * fAdjDmg[(int)eAdj]) && bDef);
        
        if (!bDef)
        {
            // Without a guard, a block roll or invincibility saves the hit. Otherwise cameo 8,
            // when the last action was a move, or cameo 3 parries it. Failing both, the player
            // takes (nCool + 1) * nPower, which cameo 13 may first turn into healing.
            if (UnityEngine.Random.Range(0, 100) > player.fStat[(int)CALMENO.Stat.eBlock] && !CheckSpecial(CALMENO.Special.eInvincible))
            {
                if(bRangers[8] && (eAct == CALMENO.Action.eLeft || eAct == CALMENO.Action.eRight))
                {
                    bRangers[8] = false;
                    bDefSc = true;
                    ShowRangers(8);
                }
                else if(bRangers[3])
                {
                    bRangers[3] = false;
                    bDefSc = true;
                    ShowRangers(3);
                }
                else
                {
                    if(bRangers[13])
                    {
                        bRangers[13] = false;
                        OnPlayerSkill(13);
                        ShowRangers(13);
                    }
                    UserDamage((skill.nCool + 1) * BData.GetMonster(mon.sID).nPower);
                    player.DoHit();
                }
            }
            else
            {
                bDefSc = true;
            }
        }
        else if (bSpecial)
        {
            ShowAlarm(BData.GetString("UI0075"));
            MonsterDamage(mon, GetDamage(eAdj, mon.bBoss) * (1 + player.fStat[(int)CALMENO.Stat.eCounterDmg] * 0.01f));
        }
    }

    /// <summary>
    /// Marks each active note with what will meet the player at that note's turn. Monster attacks
    /// come from every active monster and counters only from Target. Line objects map to index 6 -
    /// (round(fDist / 250) + 1), so fDist 500 maps to 3. Notes are sorted by fPos, highest first,
    /// to match those indices. Unit 12's timer shifts projectile, attack and counter indices.
    /// </summary>
    public void CalcDanger()
    {
        List<int> listAtkDanger = new List<int>();
        List<int> listDefDanger = new List<int>();
        for(int i = 0; i < listMonster.Length; ++i)
        {
            if(!listMonster[i].gameObject.activeInHierarchy)
                continue;

            listAtkDanger.AddRange(listMonster[i].CalcDanger(CALMENO.PatternType.eAttack));
            
            if(listMonster[i] != Target)
                continue;

            listDefDanger.AddRange(listMonster[i].CalcDanger(CALMENO.PatternType.eCounter));
        }
        Dictionary<int, short> dicSpecial = new Dictionary<int, short>();
        Dictionary<int, int> dicWay = new Dictionary<int, int>();
        List<int> listProjDanger = new List<int>();
        for(int i = 0; i < listLineObj.Count; ++i)
        {
            if(!listLineObj[i].gameObject.activeInHierarchy)
                continue;

            int nDanger = Mathf.RoundToInt(listLineObj[i].fDist / 250f) + 1;
            if(listLineObj[i].eObj == CALMENO.LineObj.eProjectile)
            {
                listProjDanger.Add(6 - nDanger + nPlayerSkill[12]);
            }
            else if(listLineObj[i].eObj == CALMENO.LineObj.eLineItem)
            {
                // Only the first item found for an index is kept, together with its lane direction
                // relative to the player.
                if(!dicSpecial.ContainsKey (6 - nDanger))
                {
                    dicSpecial.Add(6 - nDanger, listLineObj[i].sID);
                    dicWay.Add(6 - nDanger, Info.ComparePos(player.ePos, listLineObj[i].ePos));
                }
            }
        }

        // Notes are flagged confusing from stage 11 on, or on difficulty above 1 while a boss is
        // present.
        bool bConfuse = sStageFactor >= 11
            || (Info.nDifficult > 1 && IsThereBoss());

        List<NoteElt> list = new List<NoteElt>();
        for(int i = 0; i < listNote.Count; ++i)
        {
            if(!listNote[i].gameObject.activeInHierarchy)
                continue;

            list.Add(listNote[i]);
        }
        list.Sort((NoteElt x, NoteElt y) => {return y.fPos.CompareTo(x.fPos);});

        for(int i = 0; i < listAtkDanger.Count; ++i)
        {
            listAtkDanger[i] += nPlayerSkill[12];
        }

        for(int i = 0; i < listDefDanger.Count; ++i)
        {
            listDefDanger[i] += nPlayerSkill[12];
        }

        for(int i = 0; i <  list.Count; ++i)
        {
            list[i].SetProjectile(listProjDanger.Contains(i));
            list[i].SetSpecial(dicSpecial.ContainsKey(i) ? dicSpecial[i] : (short)-1, dicWay.ContainsKey(i) ? dicWay[i] : 0);
            list[i].bConfuse = bConfuse;
            // Invincibility hides attack and counter marks on the first notes it covers: 3 turns
            // left leaves indices 0 to 2 unmarked, and 0 turns gives -1 so every note can be
            // marked.
            list[i].bAttack = i > (int)(fSpecial[(int)CALMENO.Special.eInvincible]-1) ? listAtkDanger.Contains(i) : false;
            list[i].bCounter = i > (int)(fSpecial[(int)CALMENO.Special.eInvincible]-1) ? listDefDanger.Contains(i) : false;
        }

        for(int i = 0; i < list.Count; ++i)
        {
            list[i].RefreshColor();
        }
    }
    
    // 몬스터 데미지
    void MonsterDamage (Unit tar, float fDmg, bool bCri = false, bool bColor = true, bool bFX = true)
	{
		// Zero damage does nothing, not even a label. Crits add "!" to the N0-formatted number.
		// Unit 14's timer heals 1 + 5% of positive damage, 11 HP for a 200 hit.
		if (fDmg == 0)
			return;
        
		tar.SetDamage(fDmg, bColor, bFX);
        ShowDamageFont((fDmg).ToString("N0") + (bCri ? "!" : string.Empty), tar.transform);
        if (nPlayerSkill[14] > 0 && fDmg > 0)
        {
            PlaySound("Recovery");
            UserDamage(-(1 + fDmg * 0.05f));
        }
	}

    // 유저 데미지
	void UserDamage(float fDmg)
	{
        // Positive values damage and negative values heal. Unit 13's timer turns a hit into a heal
        // of 5 + 15%, 11 HP for a 40 hit, before the invincibility check. Heals are scaled by
        // eHeal and award eHScore with the difficulty multiplier.
        if(bInvincible)
            return;

        if(nPlayerSkill[13] > 0 && fDmg > 0)
        {
            PlaySound("Recovery");
            ShowAlarm(BData.GetString("UI0070"));
            fDmg = -(5 + fDmg * 0.15f);
        }

        if(fDmg < 0)
        {
            fDmg *= 1 + player.fStat[(int)CALMENO.Stat.eHeal] * 0.01f;
            player.psHeal.Play();
            imgAura[0].color = imgAura[1].color = Color.green;
            LeanTween.cancel(imgAura[0].gameObject);
            LeanTween.cancel(imgAura[1].gameObject);
            LeanTween.alpha(imgAura[0].rectTransform, 0, 0.2f);
            LeanTween.alpha(imgAura[1].rectTransform, 0, 0.2f);
            player.SetDamage(fDmg, true);
            AddScore((int)player.fStat[(int)CALMENO.Stat.eHScore], true);
        }
        else if(!CheckSpecial(CALMENO.Special.eInvincible))
        {
            // While invincible the hit is only guarded. Otherwise HP already below zero ignores
            // it, and an active water shield absorbs the whole hit and is used up.
            if(player.fHP < 0)
                return;

            if(nPetSkill[(int)CALMENO.PetSkill.eWaterShield] > 0)
            {
                nPetSkill[(int)CALMENO.PetSkill.eWaterShield] = 0;
                psWaterShield.Stop();
                PlaySound("ParryGood0" + UnityEngine.Random.Range(1, 4));
                player.psGuard.Play();
                return;
            }
            PlaySound("PlayerHit0" + UnityEngine.Random.Range(1, 4));
            shake.Shake(CameraShake.ShakeType.CameraMatrix, 1, Vector3.one * 0.5f, Vector3.zero, 1f, 100, 0.9f, 1, false);
            imgAura[0].color = imgAura[1].color = Color.red;
            LeanTween.cancel(imgAura[0].gameObject);
            LeanTween.cancel(imgAura[1].gameObject);
            LeanTween.alpha(imgAura[0].rectTransform, 0, 0.2f);
            LeanTween.alpha(imgAura[1].rectTransform, 0, 0.2f);
            // Reductions multiply and each is floored at 0. 100 with eBDef 20, eRDef 10 at factor
            // 1 and no eCDef gives 72. eRDef scales with the last judgement and eCDef grows with
            // combo. The hit also shrinks the combo.
            fDmg *= Mathf.Max(0, 1 - player.fStat[(int)CALMENO.Stat.eBDef] * 0.01f);
            fDmg *= Mathf.Max(0, 1 - player.fStat[(int)CALMENO.Stat.eRDef] * 0.01f * fAdjDmg[(int)eAdj]);
            fDmg *= Mathf.Max(0, 1 - player.fStat[(int)CALMENO.Stat.eCDef] * 0.01f * (1 + 0.01f * nCombo));
            InitCombo ();
            player.SetDamage(fDmg, true);
        }
        else
        {
            PlaySound("ParryGood0" + UnityEngine.Random.Range(1, 4));
            player.psGuard.Play();
        }
	}

    /// <summary>
    /// Per-note HP drain by judgement, from 0.5 for perfect to 2 for a miss. Unit 6 doubles it,
    /// then it is scaled by stage retain with 0.1 added per cached fighting monster. Unit 7 or a
    /// water shield zero that part, but 0.1 per infinite pass still applies. Great with retain 2,
    /// two fighters and nInfi 1 gives 2.3, halved by eRetain 50.
    /// </summary>
    void UserRhythmDmg()
    {
        if (bInvincible)
            return;
                
		if(player.fHP <= 0)
			return;

        float fDmg = 0;
        switch(eAdj)
        {
            case CALMENO.Adjust.ePerfect:
                fDmg = 0.5f;
                break;
            case CALMENO.Adjust.eGreat:
                fDmg = 1.0f;
                break;
            case CALMENO.Adjust.eGood:
                fDmg = 1.25f;
                break;
            case CALMENO.Adjust.eBad:
                fDmg = 1.5f;
                break;
            case CALMENO.Adjust.eMiss:
                fDmg = 2.0f;
                break;
        }

        if (player.sID == 6)
            fDmg *= 2;

        fDmg = BData.GetStage(sStage).fRetain * fDmg;
        fDmg += nBattle * 0.1f;
        
        if (player.sID == 7 || nPetSkill[(int)CALMENO.PetSkill.eWaterShield] > 0)
            fDmg = 0;

		fDmg += nInfi * 0.1f;
        player.SetDamage(fDmg * Mathf.Max(0, 1 - player.fStat[(int)CALMENO.Stat.eRetain] * 0.01f), false, false);
    }

	/// <summary>
	/// Only the vertical offset scrolls; horizontal stays as set on the material.
	/// </summary>
	void UpdateFloor(float val)
	{
        matFloor.mainTextureOffset = new Vector2(matFloor.mainTextureOffset.x, val);
    }

    /// <summary>
    /// Blocks re-entry while a final game over is running. bRevived records that the single revive
    /// has been used.
    /// </summary>
    bool bOver;
    bool bRevived = false;
    /// <summary>
    /// Ends the run while this page has focus; otherwise it returns without marking the run over.
    /// Before a revive, the first death stops the music, opens the revive popup and leaves bOver
    /// false. A later death, or bEnd, finalises: gold and exp bonuses, stat merge and the result
    /// popup.
    /// </summary>
    public void GameOver(bool bEnd = false)
	{
        if (bOver)
            return;

        if (focused != this)
            return;

        bOver = true;

        if(!bRevived && !bEnd)
        {
            PlaySound("Recovery");
            rhythmTool.Stop();
            bOver = false;

            AddPage("PopupRevive");
            return;
        }
        else
        {
            stat.nGame++;
        }

        for (int i = 0; i < listNote.Count; ++i)
        {
            if (listNote[i].gameObject.activeInHierarchy)
                listNote[i].gameObject.SetActive(false);
        }

        // Gold grows by eGold% before it is added to the run stats.
        Info.nBattleGold = (int)(Info.nBattleGold * (1f + player.fStat[(int)CALMENO.Stat.eGold] * 0.01f));

        stat.nGold += Info.nBattleGold;
        Info.save.stat = Info.save.stat + stat;
        // Exp scales by 1 + eExp% + 1 with double exp, so 200 exp with eExp 10 and double becomes
        // 420.
        Info.nBattleExp = (int)(Info.nBattleExp * (1f + player.fStat[(int)CALMENO.Stat.eExp] * 0.01f + (Info.bDoubleExp ? 1 : 0))); 
        initialized = false;

        rhythmTool.audioSource.Pause();
        
        Info.statLast = stat;

        AddPage("PopupGameResult");
        
        Info.AddDailyProgress(CALMENO.Daily.eKillMon, stat.nMon, CALMENO.Operation.eAdd);
        Info.AddDailyProgress(CALMENO.Daily.eKillBoss, stat.nBoss, CALMENO.Operation.eAdd);
        Info.AddDailyProgress(CALMENO.Daily.eMaxCombo, stat.nMaxCombo, CALMENO.Operation.eMax);
        Info.AddDailyProgress(CALMENO.Daily.eStage, stat.nBoss, CALMENO.Operation.eMax);
	}

    #region Add*
    /// <summary>
    /// With bMul, score is multiplied by 1, 2, 3 or 4 for difficulty 0 to 3. Any other difficulty
    /// value leaves it unchanged.
    /// </summary>
    void AddScore(int _score, bool bMul = false)
    {
        if(bMul)
        {
            switch(Info.nDifficult)
            {
                case 0:
                    break;
                case 1:
                    _score *= 2;
                    break;
                case 2:
                    _score *= 3;
                    break;
                case 3:
                    _score *= 4;
                    break;
            }
        }
        nScore += _score;
    }
    #endregion

    private string lastSound = string.Empty;
    /// <summary>
    /// Repeating the same sound raises the source pitch by 0.1 per repeat, up to 2, and a different
    /// sound resets it to 1. Three identical hits play at 1.0, 1.1 and 1.2.
    /// </summary>
    public void PlaySound(string strName)
    {
        if(strName == lastSound)
        {
            asSound.pitch = Mathf.Min(2f, asSound.pitch + 0.1f);
        }
        else
        {
            asSound.pitch = 1f;
        }
        lastSound = strName;
        asSound.PlayOneShot(RSMgr.GetAudio(strName));
    }

    /// <summary>
    /// Unity calls this when the app is paused; entering pause opens the pause popup through
    /// OnPause.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if(pauseStatus)
        {
            OnPause(true);
        }
    }

    /// <summary>
    /// Pausing works only while this page has focus and opens the popup; resuming plays the music
    /// without checking focus.
    /// </summary>
    public void OnPause(bool bPause)
    {
        if(bPause)
        {
            if(focused == this)
            {
                AddPage("PopupPause");
                rhythmTool.audioSource.Pause();
            }
        }
        else
        {
            rhythmTool.audioSource.Play();
        }
    }

    /// <summary>
    /// The basic tutorial shows at player level 1 or until its PlayerPrefs flag is set. Otherwise
    /// the hard tutorial shows once on difficulty 3. Either pauses the music.
    /// </summary>
    public void CallTutorial()
    {
        if(Info.nLevel == 1 || PlayerPrefs.GetInt("BattleTutorial", 0) == 0)
        {
            PlayerPrefs.SetInt("BattleTutorial", 1);
            AddPage("PopupTutorial");
            PopupTutorial.obj.SetPhase(0, 2);
            rhythmTool.audioSource.Pause();
        }
        else if(PlayerPrefs.GetInt("BattleTutorialHard", 0) == 0 && Info.nDifficult == 3)
        {
            PlayerPrefs.SetInt("BattleTutorialHard", 1);
            AddPage("PopupTutorial");
            PopupTutorial.obj.SetPhase(4, 4);
            rhythmTool.audioSource.Pause();
        }
    }

    /// <summary>
    /// Runs a cameo or own-unit skill by unit id. Cases 4, 5 and 15 deal direct damage, 6, 8 and 16
    /// heal, score or drop a bubble, and 11 drops a random item in the player's lane. Cases 12, 13,
    /// 14 and 17 start turn timers of fTurn + grow * level. Case 6 reads mon, so it needs the
    /// killed monster.
    /// </summary>
    public void OnPlayerSkill(short sID, Unit mon = null)
    {
        CALMENO.UnitData unit = BData.GetUnit(sID);
        int nLevel = Info.GetPlayerUnit(sID).nLevel;
        float fDamage = 0;
        bool bSkill = false;
        bool bCri = false;
        switch(sID)
        {
            case 4:
                // Case 4 runs only on an attack turn, hitting every fighting, living monster
                // except Target with its own crit roll. Its "Cleave" sound replaces the deferred
                // turn sound.
                if (eAct != CALMENO.Action.eAttack)  return;
                bSkill = false;
                for (int i = 0; i < listMonster.Length; ++i)
                {
                    if (!listMonster[i].gameObject.activeInHierarchy)
                        continue;

                    if (!listMonster[i].bFight)
                        continue;

                    if (listMonster[i].fHP <= 0)
                        continue;

                    if (Target != null && listMonster[i] == Target)
                        continue;

                    fDamage = GetDamage(eAdj, listMonster[i].bBoss);
                    bCri = UnityEngine.Random.Range(0, 100) < player.fStat[(int)CALMENO.Stat.eCrRate];
                    if (bCri)
                    {
                        fDamage *= 1f + player.fStat[(int)CALMENO.Stat.eCrDmg] * 0.01f;
                    }
                    MonsterDamage(listMonster[i], fDamage, bCri);
                    PlaySound("SlashCool0" + UnityEngine.Random.Range(2, 4));
                    bSkill = true;
                }
                if(bSkill)
                {
                    strPlaySound = "Cleave";
                    psCleave.Play();
                    ShowAlarm(BData.GetString("UI0064"));
                }
                break;
            case 5:
                // Case 5 hits only the first living, non-fighting monster in the player's lane,
                // scaled by fSp1%.
                for(int i = 0; i < listMonster.Length; ++i)
                {
                    if(!listMonster[i].gameObject.activeInHierarchy)
                        continue;

					if(listMonster[i].fHP <= 0)
						continue;
					
                    if(listMonster[i].bFight)
                        continue;

                    if(listMonster[i].ePos != player.ePos)
                        continue;

                    fDamage = GetDamage(eAdj, listMonster[i].bBoss);
                    bCri = UnityEngine.Random.Range(0, 100) < player.fStat[(int)CALMENO.Stat.eCrRate];
                    if (bCri)
                    {
                        fDamage *= 1f + player.fStat[(int)CALMENO.Stat.eCrDmg] * 0.01f;
                    }
                    fDamage *= (unit.fSp1 + unit.fSp1Grow * nLevel) * 0.01f;
                    MonsterDamage(listMonster[i], fDamage, bCri);
                    bSkill = true;
                    break;
                }
                strPlaySound = "ArrowPass0" + UnityEngine.Random.Range(1, 4);
                if(bSkill)
                {
                    ShowAlarm(BData.GetString("UI0065"));
                }
                break;
            case 6:
            {
                ShowAlarm(BData.GetString("UI0066"));
                PlaySound("Recovery");
                    // The heal is a percentage of the killed monster's max HP, scaled by 1, 1, 0.6
                    // or 0.3 for difficulty 0 to 3. Rate 10 on difficulty 2 against 500 HP heals
                    // 30.
                    float fRate = unit.fSp1 + unit.fSp1Grow * nLevel;
                    switch (Info.nDifficult)
                    {
                        case 0:
                            break;
                        case 1:
                            fRate *= 1f;
                            break;
                        case 2:
                            fRate *= 0.6f;
                            break;
                        case 3:
                            fRate *= 0.3f;
                            break;
                    }
                UserDamage(-(mon.fMaxHP * fRate * 0.01f));
                break;
            }
            case 8:
                ShowAlarm(BData.GetString("UI0067"));
                AddScore((int)(unit.fSp1 + unit.fSp1Grow * nLevel));
                break;
            case 11:
                ShowAlarm(BData.GetString("UI0068"));
                psWitch.Play();
                CreateItem(CALMENO.LineObj.eLineItem, player.ePos, 0, true);
                break;
            case 12:
                ShowAlarm(BData.GetString("UI0069"));
                psSnow.Play();
                nPlayerSkill[12] = (int)(unit.fTurn + unit.fTurnGrow * nLevel);
                break;
            case 13:
                ShowAlarm(BData.GetString("UI0070"));
                psCharm.Play();
                nPlayerSkill[13] = (int)(unit.fTurn + unit.fTurnGrow * nLevel);
                break;
            case 14:
                ShowAlarm(BData.GetString("UI0071"));
                psVamp.Play();
                nPlayerSkill[14] = (int)(unit.fTurn + unit.fTurnGrow * nLevel);
                break;
            case 15:
                bSkill = false;
                for (int i = 0; i < listMonster.Length; ++i)
                {
                    if (!listMonster[i].gameObject.activeInHierarchy)
                        continue;

                    if (listMonster[i].fHP <= 0)
                        continue;

                    fDamage = GetDamage(eAdj, listMonster[i].bBoss);
                    bCri = UnityEngine.Random.Range(0, 100) < player.fStat[(int)CALMENO.Stat.eCrRate];
                    if (bCri)
                    {
                        fDamage *= 1f + player.fStat[(int)CALMENO.Stat.eCrDmg] * 0.01f;
                    }
                    // Case 15 hits every living monster, fighting or not, for triple damage with
                    // separate crit rolls.
                    MonsterDamage(listMonster[i], fDamage * 3, bCri);
                    psExplode[(int)listMonster[i].ePos].transform.localPosition = listMonster[i].transform.localPosition;
                    psExplode[(int)listMonster[i].ePos].Play();
                    bSkill = true;
                }
                if(bSkill)
                {
                    ShowAlarm(BData.GetString("UI0072"));
                }
                break;
            case 16:
                ShowAlarm(BData.GetString("UI0073"));
                psWater.Play();
                CreateItem(CALMENO.LineObj.eLineItem, player.ePos, (short)CALMENO.Special.eBubble, false);
                break;
            case 17:
                ShowAlarm(BData.GetString("UI0074"));
                psLight.Play();
                nPlayerSkill[17] = (int)(unit.fTurn + unit.fTurnGrow * nLevel);
                break;
        }
    }

    /// <summary>
    /// Secondary unit effect; only unit 15 is handled, paying fSp2 + grow * level gold.
    /// </summary>
    public void OnPlayerSkill2(short sID)
    {
        CALMENO.UnitData unit = BData.GetUnit(sID);
        int nLevel = Info.GetPlayerUnit(sID).nLevel;
        switch(sID)
        {
            case 15:
                psGold[3].Play();
                ShowAlarm(BData.GetString("UI0097"));
                nGold += (int)(unit.fSp2 + unit.fSp2Grow * nLevel);
                break;
        }
    }

    /// <summary>
    /// Fires an active pet skill. Passive kinds return false because ProcessNote and Update apply
    /// them inline. Fireball returns false without effect when its roll is under pet power;
    /// otherwise it hits every living monster with one shared crit roll. Item skills drop pickups
    /// in a random lane, or all three for the gold wave.
    /// </summary>
    public bool OnPetSkill(CALMENO.PetSkill eType)
    {
        bool bCri = false;
        switch(eType)
        {
            case CALMENO.PetSkill.eAttack:
            case CALMENO.PetSkill.eMustCri:
            case CALMENO.PetSkill.eCriCombo:
            case CALMENO.PetSkill.eComboCri:
            case CALMENO.PetSkill.eGoldNote:
                return false;
            case CALMENO.PetSkill.eFireBall:

                if(UnityEngine.Random.Range(0, 100) < pet.nPower)
                    return false;

                bCri = UnityEngine.Random.Range(0, 100) < player.fStat[(int)CALMENO.Stat.eCrRate];
                float fDamage;
                for(int i = 0; i < listMonster.Length; ++i)
                {
                    if(!listMonster[i].gameObject.activeInHierarchy)
                        continue;

                    if(listMonster[i].fHP <= 0)
                        continue;

                    fDamage = GetDamage(eAdj, listMonster[i].bBoss);
                    if(bCri)
                        fDamage *= 1f + player.fStat[(int)CALMENO.Stat.eCrDmg] * 0.01f;
                    MonsterDamage(listMonster[i], fDamage, bCri);
                    psExplode[(int)listMonster[i].ePos].transform.localPosition = listMonster[i].transform.localPosition;
                    psExplode[(int)listMonster[i].ePos].Play();
                }
                break;
            case CALMENO.PetSkill.eSilver:
                CreateItem(CALMENO.LineObj.eLineItem, (CALMENO.Position)UnityEngine.Random.Range(0, 3), (short)CALMENO.Special.eSilver, false);
                break;
            case CALMENO.PetSkill.eInvincible:
                CreateItem(CALMENO.LineObj.eLineItem, (CALMENO.Position)UnityEngine.Random.Range(0, 3), (short)CALMENO.Special.eInvincible, false);
                break;
            case CALMENO.PetSkill.eCharge:
                CreateItem(CALMENO.LineObj.eLineItem, (CALMENO.Position)UnityEngine.Random.Range(0, 3), (short)CALMENO.Special.eCharge, false);
                break;
            case CALMENO.PetSkill.eHealth:
                CreateItem(CALMENO.LineObj.eLineItem, (CALMENO.Position)UnityEngine.Random.Range(0, 3), (short)CALMENO.Special.eRecovery, false);
                break;
            case CALMENO.PetSkill.ePerfect:
                CreateItem(CALMENO.LineObj.eLineItem, (CALMENO.Position)UnityEngine.Random.Range(0, 3), (short)CALMENO.Special.ePerfectAll, false);
                break;
            case CALMENO.PetSkill.eGold:
                CreateItem(CALMENO.LineObj.eLineItem, (CALMENO.Position)UnityEngine.Random.Range(0, 3), (short)CALMENO.Special.eGold, false);
                break;
            case CALMENO.PetSkill.eGoldWave:
                CreateItem(CALMENO.LineObj.eLineItem, CALMENO.Position.eLeft, (short)CALMENO.Special.eGold, false);
                CreateItem(CALMENO.LineObj.eLineItem, CALMENO.Position.eCenter, (short)CALMENO.Special.eGold, false);
                CreateItem(CALMENO.LineObj.eLineItem, CALMENO.Position.eRight, (short)CALMENO.Special.eGold, false);
                break;
            case CALMENO.PetSkill.eBubble:
                CreateItem(CALMENO.LineObj.eLineItem, (CALMENO.Position)UnityEngine.Random.Range(0, 3), (short)CALMENO.Special.eBubble, false);
                break;
            case CALMENO.PetSkill.eScoreToCoin:
            {
                // Converts up to 120000 score into gold at one coin per pet power, plus 2 plus the
                // pet's level. It is capped at 120000 / power: 50000 score at power 1000 and level
                // 3 gives 55.
                int nScore2Coin = Mathf.Min(nScore, 120000);
                int nCoin = nScore2Coin / pet.nPower;
                nScore -= nScore2Coin;
                nGold += Mathf.Min(nCoin + 2 + Info.GetPlayerPet(pet.sID).nLevel, 120000 / pet.nPower);
            }
                break;
            case CALMENO.PetSkill.eCoinToScore:
            {
                // Spends up to 200 gold for (gold / power + 1) * 10000 score without the
                // difficulty multiplier. 150 gold at power 50 gives 40000.
                int nCoin2Score = Mathf.Min(nGold, 200);
                int nScoreBonus = nCoin2Score / pet.nPower + 1;
                AddScore(nScoreBonus * 10000);
                nGold -= nCoin2Score;
            }
                break;
            case CALMENO.PetSkill.eWaterShield:
                nPetSkill[(int)CALMENO.PetSkill.eWaterShield] = pet.nPower;
                psWaterShield.Play();
                break;
            case CALMENO.PetSkill.eShinyDrain:
            {
                // Combo gained is twice each fighting monster's total cooldowns, whose cooldowns
                // reset, plus 3 per projectile removed. It then passes through AddCombo's
                // multipliers.
                int n = 0;
                for(int i = 0; i < listMonster.Length; ++i)
                {
                    if(!listMonster[i].gameObject.activeInHierarchy)
                        continue;

                    if(!listMonster[i].bFight)
                        continue;

                    n += listMonster[i].GetAllCool() * 2;
                    listMonster[i].ResetCool();
                }

                for(int i = 0; i < listLineObj.Count; ++i)
                {
                    if(!listLineObj[i].gameObject.activeInHierarchy)
                        continue;

                    if(listLineObj[i].eObj != CALMENO.LineObj.eProjectile)
                        continue;

                    listLineObj[i].gameObject.SetActive(false);
                    n += 3;
                }

                AddCombo(n, true);
                psShiny.Play();
            }
                break;
        }
        return true;
    }

	/// <summary>
	/// Without bMul the raw amount is added. With it, each point is multiplied by 2 on an eACombo
	/// roll, by 10 for a gold note and by truncated fever. A water shield triples the result and a
	/// crit roll with the crit-combo trait adds eCrDmg%. Fever 3 on a gold note gives 30 per point.
	/// </summary>
	void AddCombo(int _combo = 1, bool bMul = false, bool bGold = false)
	{
        int nComboResult = _combo;
        if (bMul)
        {
            nComboResult = (UnityEngine.Random.Range(0, 100) < player.fStat[(int)CALMENO.Stat.eACombo] ? 2 : 1) * (bGold ? 10 : 1) * (int)fFever;
            nComboResult *= _combo;
            if(nPetSkill[(int)CALMENO.PetSkill.eWaterShield] > 0)
                nComboResult *= 3;
            if (UnityEngine.Random.Range(0, 100) < player.fStat[(int)CALMENO.Stat.eCrRate] && Info.GetTrait(CALMENO.Trait.eCrCombo) > 0)
            {
                nComboResult = (int)(nComboResult * (1f + player.fStat[(int)CALMENO.Stat.eCrDmg] * 0.01f));
            }
        }
        nCombo += nComboResult;
	}
    #region Revive
    /// <summary>
    /// Revives from 0 HP with 100 HP, or 150 for the special revive, plus the trait bonus, all
    /// scaled by eHeal. Only the normal revive spends a revive item. Every note is retired and the
    /// song restarts. The special revive adds 10 turns each of charge, invincibility and
    /// perfect-all.
    /// </summary>
    public void OnRevive(bool bSpecial)
    {
        bRevived = true;
        player.fHP = 0;
        UserDamage((bSpecial ? -150 : -100) - Info.GetTrait(CALMENO.Trait.eReviveHP));

        if(!bSpecial)
            Info.save.nStartItem[(int)CALMENO.StartItem.eRevive] = Mathf.Max(0, Info.save.nStartItem[(int)CALMENO.StartItem.eRevive]-1);

        for(int i = 0; i < listNote.Count; ++i)
        {
            listNote[i].SetNote(false, 0f, false, 150, 600);
        }
        rhythmTool.Repeat(acMusic[nMusic]);

        if(bSpecial)
        {
            SetSpecial(CALMENO.Special.eCharge, 10f);
            SetSpecial(CALMENO.Special.eInvincible, 10f);
            SetSpecial(CALMENO.Special.ePerfectAll, 10f);
        }
    }
    #endregion

    /// <summary>
    /// Hides a damage label and rewinds its animator to the start so its next use begins clean.
    /// </summary>
    public void EndDamageFont(TypefaceAnimator ta)
    {
        ta.Stop();
        ta.progress = 0;
        ta.gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes damage text into the next ring slot at a random offset from the target: x from -100
    /// to 99 and y from 20 to 119. A slot still animating is forced to its end before replaying.
    /// </summary>
    public void ShowDamageFont(string strText, Transform trPos)
    {
        textDamage[nDamageFont].gameObject.SetActive(true);
        textDamage[nDamageFont].transform.localPosition = trPos.localPosition + new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(20, 120), 0);
        textDamage[nDamageFont].text = strText;
        if(taDamage[nDamageFont].isPlaying)
        {
            taDamage[nDamageFont].Stop();
            taDamage[nDamageFont].progress = 1;
        }
        taDamage[nDamageFont].Play();
        nDamageFont++;
        if(nDamageFont >= textDamage.Length)
        {
            nDamageFont = 0;
        }
    }
}
