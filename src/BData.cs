/*
 * Builds static lookup tables of game data from spreadsheet-style assets that are assigned to this
 * component in the scene, then serves them through static getters. The first instance to wake
 * copies each sheet row into a plain data object and files it under its ID or enum key, and sets
 * bLoaded once every table is filled. The tables are static, so they outlive this object and are
 * shared by every caller. Getters are meant to be called after that first Awake has run; until
 * then the dictionaries are empty.
 */
#pragma warning disable 0618

using UnityEngine;
using CALMENO;
using System.Collections.Generic;

[System.Serializable]
public class BData : MonoBehaviour
{
    /// <summary>
    /// Set only by the instance that performs the load; later duplicates destroy themselves before
    /// reaching this assignment.
    /// </summary>
    public static BData single;
    public DataMonster _monster;
    public DataSkill _skill;
    public DataWave _wave;
    public DataEquip _equip;
    public DataUnit _unit;
    public DataNPC _npc;
    public DataQuest _quest;
    public DataPet _pet;
    public DataStage _stage;
    public DataDaily _daily;
    public DataTrait _trait;
    public DataStat _stat;
    public List<SongData> _song;
    public Strings _string;

    //////////////////////////////////////////////////////////////////////
    public static Dictionary<short, MonsterData> dictMonster = new Dictionary<short, MonsterData>();
    public static Dictionary<short, SkillData> dictSkill = new Dictionary<short, SkillData>();
    /// <summary>
    /// Keeps every wave in sheet order, so the position in this list, not sID, is the natural
    /// index.
    /// </summary>
    public static List<WaveData> listWave = new List<WaveData>();
    public static Dictionary<short, EquipData> dictEquip = new Dictionary<short, EquipData>();
    public static Dictionary<short, UnitData> dictUnit = new Dictionary<short, UnitData>();
    public static Dictionary<short, NPCData> dictNPC = new Dictionary<short, NPCData>();
    public static Dictionary<string, List<string>> dictString = new Dictionary<string, List<string>>();
    public static Dictionary<Quest, List<short>> dictQuestType = new Dictionary<Quest, List<short>>();
    public static Dictionary<short, PetData> dictPet = new Dictionary<short, PetData>();
    public static Dictionary<short, QuestData> dictQuest = new Dictionary<short, QuestData>();
    public static Dictionary<short, StageData> dictStage = new Dictionary<short, StageData>();
    public static Dictionary<short, DailyData> dictDaily = new Dictionary<short, DailyData>();
    public static Dictionary<Trait, TraitData> dictTrait = new Dictionary<Trait, TraitData>();
    public static Dictionary<Stat, StatData> dictStat = new Dictionary<Stat, StatData>();
    public static Dictionary<string, SongData> dictSong = new Dictionary<string, SongData>();
    /// <summary>
    /// Holds only the waves whose Infinite column is set, in the same relative order as listWave.
    /// </summary>
    public static List<WaveData> listInfiWave = new List<WaveData>();

    /// <summary>
    /// Static, so it stays true after the loading object is gone; any copy of this component placed
    /// in a later scene sees it and removes itself.
    /// </summary>
    public static bool bLoaded = false;
    //////////////////////////////////////////////////////////////////////

    public void Awake()
    {
        // A second instance arriving after a completed load is destroyed at once, so the tables
        // are never filled twice, which would make Add throw on the duplicate keys.
        if (bLoaded)
        {
            Destroy(this.gameObject);
            return;
        }

        single = this;
        LoadData();
    }

    void Start()
    {
        if (bLoaded)
            Destroy(this.gameObject);
    }

    void LoadData()
    {
        if (bLoaded)
            return;

        // Unlike the other tables, strings are read from every sheet, so IDs must be unique across
        // all sheets, not just within one.
        for (int nSheet = 0; nSheet < _string.sheets.Count; nSheet++)
            for (int i = 0; i < _string.sheets[nSheet].list.Count; i++)
            {
                var temp = _string.sheets[nSheet].list[i];
                // The column order here fixes the language index used by GetString: Kor is 0, Eng
                // is 1, Jpn is 2.
                List<string> listTemp = new List<string>();
                listTemp.Add(temp.Kor);
                listTemp.Add(temp.Eng);
                listTemp.Add(temp.Jpn);

                // Dictionary.Add throws on a repeated key, which aborts LoadData midway and leaves
                // bLoaded false with some tables half filled; the same holds for every Add below.
                dictString.Add(temp.ID, listTemp);
            }

        for (int i = 0; i < _monster.sheets[0].list.Count; i++)
        {
            var temp = _monster.sheets[0].list[i];
            MonsterData data = new MonsterData();
            // The cast to short does no range check, so an Index above 32767 wraps to a negative
            // key.
            data.sID = (short)temp.Index;
            data.strSprite = temp.Sprite;
            data.fHP = temp.HP;
            data.nPower = temp.Power;
            data.nGold = temp.Gold;
            // Always four slots, one per Skill column.
            data.sSkill = new short[4];
            data.sSkill[0] = (short)temp.Skill1;
            data.sSkill[1] = (short)temp.Skill2;
            data.sSkill[2] = (short)temp.Skill3;
            data.sSkill[3] = (short)temp.Skill4;

            dictMonster.Add(data.sID, data);

        }

        for (int i = 0; i < _skill.sheets[0].list.Count; i++)
        {
            var temp = _skill.sheets[0].list[i];
            SkillData data = new SkillData();
            // Enum.Parse throws if the cell text is not an exact member name of the enum
            // (case-sensitive by default), which also stops the whole load.
            data.eType = (PatternType)System.Enum.Parse(typeof(PatternType), temp.Type);
            data.sID = (short)temp.Index;
            data.nCool = temp.Cooldown;
            // The literal "None" yields an empty pattern; otherwise the cell is split on commas
            // with no trimming, so "A, B" gives "A" and " B".
            if (temp.Pattern == "None")
                data.strPattern = new string[0];
            else
                data.strPattern = temp.Pattern.Split(',');

            dictSkill.Add(data.sID, data);
        }

        for (int i = 0; i < _wave.sheets[0].list.Count; i++)
        {
            var temp = _wave.sheets[0].list[i];
            WaveData data = new WaveData();
            // Sheet distances are in units of Info.BASIC_DIST; a Dist of 3 becomes 3 * BASIC_DIST.
            data.fDist = temp.Dist * Info.BASIC_DIST;
            data.eObj = (LineObj)System.Enum.Parse(typeof(LineObj), temp.Object);
            data.bBoss = temp.Boss;
            data.sID = (short)temp.ID;
            data.bRand = temp.Random;
            data.bInfinite = temp.Infinite;

            listWave.Add(data);
            // An infinite wave goes into both lists.
            if (data.bInfinite)
                listInfiWave.Add(data);
        }

        for (int i = 0; i < _equip.sheets[0].list.Count; i++)
        {
            var temp = _equip.sheets[0].list[i];
            EquipData data = new EquipData();
            data.sID = (short)temp.Index;
            // Type must name an Equip member; GetEquip(Equip, int) filters on this value together
            // with the drop range below.
            data.eType = (Equip)System.Enum.Parse(typeof(Equip), temp.Type);
            data.strName = temp.Name;
            data.strSprite = temp.Sprite;
            data.nMinLevel = temp.DropMin;
            data.nMaxLevel = temp.DropMax;

            dictEquip.Add(data.sID, data);
        }

        for (int i = 0; i < _unit.sheets[0].list.Count; i++)
        {
            var temp = _unit.sheets[0].list[i];
            UnitData data = new UnitData();
            data.sID = (short)temp.Index;
            data.strName = temp.Name;
            data.strDesc = temp.Desc;
            data.strSprite = temp.Sprite;
            data.nPrice = temp.Price;
            data.nCash = temp.Cash;
            data.nUpgCost = temp.Upg;
            data.nUpgGrow = temp.UpgGrow;
            // The byte cast keeps only the low eight bits, so Grade is expected to lie in 0 to
            // 255.
            data.byGrade = (byte)temp.Grade;
            // fAtk and nBAtk are both taken from the Batk column.
            data.fAtk = temp.Batk;
            data.nGrowHP = temp.GrowHP;
            data.nMaxHP = temp.MaxHP;
            data.nBAtk = temp.Batk;
            data.fSp1 = temp.Sp1;
            data.fSp1Grow = temp.Sp1Grow;
            data.fSp2 = temp.Sp2;
            data.fSp2Grow = temp.Sp2Grow;
            data.fTurn = temp.Turn;
            data.fTurnGrow = temp.TurnGrow;
            data.eLock = (Lock)System.Enum.Parse(typeof(Lock), temp.LockType);
            data.nLock1 = temp.Lock1;
            data.nLock2 = temp.Lock2;

            dictUnit.Add(data.sID, data);
        }

        for (int i = 0; i < _npc.sheets[0].list.Count; i++)
        {
            var temp = _npc.sheets[0].list[i];
            NPCData data = new NPCData();
            data.sID = (short)temp.Index;
            data.strName = temp.Name;
            data.sCharID = (short)temp.CharID;
            data.nScore = temp.Score;
            data.nReward = temp.Reward;

            dictNPC.Add(data.sID, data);
        }

        for (int i = 0; i < _quest.sheets[0].list.Count; i++)
        {
            var temp = _quest.sheets[0].list[i];
            QuestData data = new QuestData();
            data.sID = (short)temp.Index;
            data.eType = (Quest)System.Enum.Parse(typeof(Quest), temp.Type);
            data.byStep = (byte)temp.Step;
            data.strName = temp.Name;
            data.strDesc = temp.Desc;
            data.nNeed = temp.Num;
            data.nGold = temp.Gold;
            data.nCash = temp.Cash;

            // Groups quest IDs by quest type in sheet order, creating each group's list the first
            // time that type appears.
            if (!dictQuestType.ContainsKey(data.eType))
                dictQuestType.Add(data.eType, new List<short>());

            dictQuestType[data.eType].Add(data.sID);

            dictQuest.Add(data.sID, data);
        }

        for (int i = 0; i < _pet.sheets[0].list.Count; i++)
        {
            var temp = _pet.sheets[0].list[i];
            PetData data = new PetData();
            data.sID = (short)temp.Index;
            // The Special column supplies the pet's PetSkill value.
            data.eType = (PetSkill)System.Enum.Parse(typeof(PetSkill), temp.Special);
            data.byGrade = (byte)temp.Grade;
            data.strName = temp.Name;
            data.strDesc = temp.Desc;
            data.strSprite = temp.Sprite;
            data.nPower = temp.Power1;
            data.nGrow = temp.Grow1;
            data.nCash = temp.Cash;

            dictPet.Add(data.sID, data);
        }

        for (int i = 0; i < _stage.sheets[0].list.Count; i++)
        {
            var temp = _stage.sheets[0].list[i];
            StageData data = new StageData();
            data.sID = (short)temp.Index;
            data.strName = temp.Name;
            data.strTopBG = temp.TopBG;
            data.strFloor = temp.Floor;
            data.nMusic = temp.Music;
            data.fPitch = temp.Pitch;
            data.nDropMin = temp.DropMin;
            data.nDropMax = temp.DropMax;
            data.nNoteSpd = temp.NoteSpd;
            data.nNoteMax = temp.NoteDist;
            data.fRetain = temp.Retain;
            data.nProjectile = temp.Projectile;

            dictStage.Add(data.sID, data);
        }

        for (int i = 0; i < _daily.sheets[0].list.Count; i++)
        {
            var temp = _daily.sheets[0].list[i];
            DailyData data = new DailyData();
            data.sID = (short)temp.Index;
            data.strDesc = temp.Desc;
            data.eType = (Daily)System.Enum.Parse(typeof(Daily), temp.Type);
            data.nNumMin = temp.NumMin;
            data.nNumMax = temp.NumMax;
            data.nRewardMin = (int)temp.RewardMin;
            // These casts to int drop any fractional part of the sheet value, for example 2.7
            // becomes 2.
            data.nRewardMax = (int)temp.RewardMax;

            dictDaily.Add(data.sID, data);
        }

        for (int i = 0; i < _trait.sheets[0].list.Count; i++)
        {
            var temp = _trait.sheets[0].list[i];
            TraitData data = new TraitData();
            data.eID = (Trait)System.Enum.Parse(typeof(Trait), temp.Type);
            // preLearn must also name a Trait member; a row with no prerequisite still needs a
            // valid name here or the parse throws.
            data.ePre = (Trait)System.Enum.Parse(typeof(Trait), temp.preLearn);
            data.strName = temp.Name;
            data.strDesc = temp.Desc;
            data.nCost = temp.Cost;
            data.fGrow = temp.Grow;
            data.nMax = temp.Max;
            data.nLevel = temp.Level;
            data.eStat = (Stat)System.Enum.Parse(typeof(Stat), temp.StatType);

            // Traits are keyed by their enum value, so each Trait may appear in only one row.
            dictTrait.Add(data.eID, data);
        }

        for (int i = 0; i < _stat.sheets[0].list.Count; i++)
        {
            var temp = _stat.sheets[0].list[i];
            StatData data = new StatData();
            data.eType = (Stat)System.Enum.Parse(typeof(Stat), temp.Type);
            // Flag order is W, A, R, T, so bType[0] reads the W column and bType[3] the T column.
            data.bType = new bool[] { temp.W, temp.A, temp.R, temp.T };
            data.bRound = temp.Round;
            data.nMin1 = temp.MinFactor1;
            data.nMin2 = temp.MinFactor2;
            data.nMax1 = temp.MaxFactor1;
            data.nMax2 = temp.MaxFactor2;
            dictStat.Add(data.eType, data);
        }

        // Songs are keyed by their name, so two songs with the same name make Add throw.
        for (int i = 0; i < _song.Count; i++)
            dictSong.Add(_song[i].name, _song[i]);

        // Set only after every table above has loaded without an exception.
        bLoaded = true;
    }

    /// <summary>
    /// Every getter here indexes its dictionary directly, so an unknown key throws
    /// KeyNotFoundException. CheckSong and GetString are the only lookups that test for presence.
    /// </summary>
    public static MonsterData GetMonster(short sID)
    {
        return dictMonster[sID];
    }

    public static SkillData GetSkill(short sID)
    {
        return dictSkill[sID];
    }

    public static string GetString(string strID)
    {
        // An unknown key falls back to the key text itself, so a missing entry shows its ID
        // instead of throwing.
        if (!dictString.ContainsKey(strID))
            return strID;

        // Info.save.sLang picks the column: 0, 1 or 2 in the order the language list was built in
        // LoadData.
        return dictString[strID][Info.save.sLang];
    }

    public static EquipData GetEquip(short sID)
    {
        return dictEquip[sID];
    }

    /// <summary>
    /// Picks a random equipment ID of the given type whose drop range covers nLevel.
    /// </summary>
    public static short GetEquip(Equip eType, int nLevel)
    {
        // Copies all equipment on every call and scans it linearly, so the cost grows with the
        // table size.
        List<EquipData> list = new List<EquipData>(dictEquip.Values);
        List<short> listr = new List<short>();

        for (int i = 0; i < list.Count; i++)
            if (list[i].eType == eType && nLevel >= list[i].nMinLevel && nLevel < list[i].nMaxLevel)
                listr.Add(list[i].sID);


        // Random.Range with int arguments excludes the upper bound, so each candidate is equally
        // likely; when nothing matches, Range(0, 0) returns 0 and indexing the empty list throws
        // ArgumentOutOfRangeException.
        return listr[Random.Range(0, listr.Count)];
    }

    public static UnitData GetUnit(short sID)
    {
        return dictUnit[sID];
    }

    public static NPCData GetNPC(short sID)
    {
        return dictNPC[sID];
    }

    public static QuestData GetQuest(short sID)
    {
        return dictQuest[sID];
    }

    public static List<short> GetQuestType(Quest eType)
    {
        // Returns the shared list itself, so a caller that changes it changes the table for
        // everyone.
        return dictQuestType[eType];
    }

    public static PetData GetPet(short sID)
    {
        return dictPet[sID];
    }

    public static StageData GetStage(short sID)
    {
        return dictStage[sID];
    }

    public static DailyData GetDaily(short sID)
    {
        return dictDaily[sID];
    }

    /// <summary>
    /// Lets callers test a name before GetSong, which throws for an unknown name.
    /// </summary>
    public static bool CheckSong(string strName)
    {
        return dictSong.ContainsKey(strName);
    }

    public static SongData GetSong(string strName)
    {
        return dictSong[strName];
    }

    public static TraitData GetTrait(Trait eID)
    {
        return dictTrait[eID];
    }

    public static TraitData GetTrait(int nID)
    {
        // Any int casts to Trait without validation; a value with no row throws
        // KeyNotFoundException from the lookup.
        return dictTrait[(Trait)nID];
    }

    public static StatData GetStat(Stat eType)
    {
        return dictStat[eType];
    }
}
