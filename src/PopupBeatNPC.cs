/*
 * Shows each NPC whose score the player has beaten, one at a time, and pays out that NPC's reward.
 * SetNPC fills the texts and replays an intro animation. GetReward adds the NPC's cash, records
 * the NPC in listBeatNPC and saves. It then either shows the next NPC from Info.GetBeatNPC or
 * closes and asks PageMain to check for a level-up. A return of -1 from GetBeatNPC means none
 * remain.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class PopupBeatNPC : UIPage {
    public RectTransform rtPanel;
    public RectTransform rtTitle;
    public Image imgNPC;
    public Image imgYou;
    public Text textNPCName;
    public Text textNPCScore;
    public Text textYouScore;
    public Text textDiff;
    public Text textButton;
    public Text textReward;
    public Text textName;
    public RectTransform rtButton;
    short sID;
    Coroutine cr;
	protected override void Awake ()
    {
        base.Awake();
        textButton.text = BData.GetString("UI0079");
        textName.text = Info.GetUserName();
        SetNPC(Info.GetBeatNPC());
	}
	
    public void SetNPC(short _sID)
    {
        sID = _sID;
        CALMENO.NPCData nd = BData.GetNPC(sID);
        textReward.text = nd.nReward.ToString();
        textNPCScore.text = nd.nScore.ToString("N0");
        textYouScore.text = ((int)Info.save.nMaxScore).ToString("N0");
        // Shows an up marker followed by the player's max score minus the NPC's score.
        textDiff.text = "▲" + (Info.save.nMaxScore - nd.nScore).ToString("N0");
        textNPCName.text = nd.strName;
        imgNPC.sprite = RSMgr.GetSprite(BData.GetUnit(nd.sCharID).strSprite);

        imgYou.sprite = RSMgr.GetSprite(BData.GetUnit((short)Info.save.sLastUnit).strSprite);

        // Tweens left over from an earlier SetNPC call are cancelled first, so moving on to the
        // next NPC restarts the intro cleanly.
        LeanTween.cancel(imgNPC.gameObject);
        LeanTween.cancel(imgYou.gameObject);
        LeanTween.cancel(textNPCName.gameObject);
        LeanTween.cancel(textNPCScore.gameObject);
        LeanTween.cancel(rtPanel.gameObject);
        LeanTween.cancel(rtButton.gameObject);
        LeanTween.cancel(rtTitle.gameObject);

        // Start state: the panel is collapsed horizontally, the button is hidden, and the title
        // and both portraits are off screen.
        rtPanel.localScale = new Vector3(0f, 1f, 1f);
        rtButton.localScale = Vector3.zero;
        rtTitle.anchoredPosition = new Vector2(1024f, rtTitle.anchoredPosition.y);
        imgYou.rectTransform.anchoredPosition = new Vector2(1600f, imgYou.rectTransform.anchoredPosition.y);
        imgNPC.rectTransform.anchoredPosition = new Vector2(-1500f, imgNPC.rectTransform.anchoredPosition.y);
        textNPCName.color = textNPCScore.color = imgNPC.color = Color.white;

        // Sequence: the panel and title arrive in 0.35 s, the NPC slides in at 0.2 s and the
        // player at 0.5 s, the NPC side turns grey at 0.7 s, and the button pops in at 0.9 s.
        LeanTween.scaleX(rtPanel.gameObject, 1f, 0.35f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.moveX(rtTitle, -32f, 0.35f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.moveX(imgNPC.rectTransform, 120, 0.5f).setDelay(0.2f).setEase(LeanTweenType.easeOutQuint);
        LeanTween.moveX(imgYou.rectTransform, -60f, 0.75f).setDelay(0.5f).setEase(LeanTweenType.easeOutQuint);
        LeanTween.color(imgNPC.rectTransform, Color.gray, 0.3f).setDelay(0.7f);
        LeanTween.textColor(textNPCName.rectTransform, Color.gray, 0.3f).setDelay(0.7f);
        LeanTween.textColor(textNPCScore.rectTransform, Color.gray, 0.3f).setDelay(0.7f);
        LeanTween.scale(rtButton.gameObject, Vector3.one, 0.3f).setDelay(0.9f).setEase(LeanTweenType.easeOutBack);
    }

    protected override void Update()
    {
        base.Update();
        float fRate = PageMain.obj.rhythmTool.BeatTimer();
        // Squaring the beat timer sharpens the pulse: 0.5 becomes 0.25, giving a scale of 1.0375;
        // a timer of 1 would give 1.15.
        fRate *= fRate;
        imgYou.rectTransform.localScale = Vector3.one * (1f + (fRate * 0.15f));

        // Escape claims the reward only once the button has fully scaled in, so it cannot fire
        // during the intro.
        if (Input.GetKeyDown(KeyCode.Escape) && focused == this && rtButton.localScale == Vector3.one)
            GetReward();
    }

    public void GetReward()
    {
        CALMENO.NPCData nd = BData.GetNPC(sID);

        PageMain.obj.nCash += nd.nReward;

        Info.PlaySound("Archive");
        // The NPC is recorded and saved before GetBeatNPC is asked again below.
        Info.save.listBeatNPC.Add(sID);
        SaveManager.Save();

        if (Info.GetBeatNPC() != -1)
        {
            SetNPC(Info.GetBeatNPC());
            
        }
        else
        {
            UIMgr.RemoveTop();
            PageMain.obj.CheckLevelUp();
        }
    }
}
