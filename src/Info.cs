/*
 * Holds the shared game state and balance tables as static fields, and offers static helpers that
 * read and change the one SaveData instance in save. Lookups for units and pets create a default
 * record on a miss, so unlock checks and power formulas always get an object, and the count
 * properties then count those records too. The level, daily-mission, trait and equipment helpers
 * combine save with tables from BData. Daily missions are not kept in save but in ObscuredPrefs,
 * under keys built as "Daily" plus slot 0 to 2 plus a field name. Generating a new daily set also
 * refreshes the main page and the daily popup when they exist.
 */
using UnityEngine;
using System.Collections.Generic;
using CALMENO;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class Info : MonoBehaviour {
    public static Statistics statLast;
    /// <summary>
    /// The single save record that every helper here reads and writes; replacing it swaps all
    /// player state at once.
    /// </summary>
    public static CALMENO.SaveData save = new CALMENO.SaveData();
    public static ObscuredInt TRAIT_COST = 15;

    public static ObscuredFloat NOTE_BAD = 150.0f;
    public static ObscuredFloat NOTE_GOOD = 72.0f;
    public static ObscuredFloat NOTE_COOL = 32.0f;
    public static ObscuredFloat NOTE_PERFECT = 08.0f;
    public static ObscuredFloat NOTE_MISS = 42.0f;
    public static ObscuredFloat BASIC_DIST = 250.0f;
    public static ObscuredInt GOLD_MONSTER = 5;
    public static ObscuredFloat DIST_MONSTER = 1000f;
    public static ObscuredFloat DIST_LINEOBJ = 1500f;
    /// <summary>
    /// nAdjCount and the three fAdj tables below all have five entries, so one index selects the
    /// matching entry in each.
    /// </summary>
    public static ObscuredInt[] nAdjCount = { 0, 0, 0, 0, 0 };
    public static ObscuredFloat[] fAdjReduce = { 0.3f, 0.15f, 0.1f, 0.05f, 0.01f };
    public static ObscuredFloat[] fAdjScore = { 0.00f, 0.10f, 0.50f, 0.90f, 1.00f };
    public static ObscuredFloat[] fAdjDmg = { 0.00f, 0.10f, 0.60f, 1.00f, 2.00f };

    /// <summary>
    /// Indexed by a Stat value; GetEquipDiffDesc uses it to decide whether a stat's number gets a
    /// "%" suffix.
    /// </summary>
    public static ObscuredBool[] bStatPer = {
        false,  false,  false,  false,  false,
        false,  false,  true,   true,   false,
        true,   true,   false,  true,   true,
        false,  true,   true,   true,   true,
        true,   true,   false,  false,  false,

        false,  false,  false,  true,   false,
        false,  false,  true,   true,   true,
        false,  false,
    };
    
    public static ObscuredInt nBattleScore = 0;
    public static ObscuredInt nBattleGold = 0;
    public static ObscuredInt nBattleExp = 0;
    public static ObscuredFloat fBattleTPExp = 0;    
    public static ObscuredFloat fSpd = 0f;
    public static ObscuredInt nLevel = 0;
    public static ObscuredBool bDoubleExp = false;
    public static ObscuredBool bItemDuration = false;
    public static ObscuredInt nCurExp = 0;
    public static List<ObscuredLong> listItemGet = new List<ObscuredLong>();

    public static string[] strStep = { "Ⅰ", "Ⅱ", "Ⅲ", "Ⅳ", "Ⅴ", "Ⅵ", "Ⅶ", "Ⅷ", "Ⅸ", "Ⅹ" };
    /// <summary>
    /// Has eleven entries, one more than the ten Roman numerals in strStep, and ends with 0.
    /// </summary>
    public static ObscuredInt[] nNeedPet = { 2, 2, 3, 4, 5, 6, 7, 8, 9, 10, 0 };
        public static Color mainColor = new Color(244 / 255f, 036 / 255f, 092 / 255f, 1);
    /// <summary>
    /// Each row has eleven columns, with 0 in the first and last; nCashPetUpg and fRatePetUpg below
    /// have the same 3 by 11 shape.
    /// </summary>
    public static ObscuredInt[,] nNeedPetUpg = {
        {    0,    500,  2000,  4000,  6000,  8000, 10000, 12000, 14000, 16000,  0 },
        {    0,   6000,  9000, 12000, 15000, 18000, 21000, 24000, 27000, 30000,  0 },
        {    0,  10000, 16000, 22000, 28000, 34000, 40000, 46000, 52000, 58000,  0 },
    };
    public static ObscuredInt[,] nCashPetUpg = {
        {    0,    2,    4,     8,    16,    24,    30,    36,    42,    49,    0 },
        {    0,    4,    6,    15,    24,    33,    42,    51,    60,    69,    0 },
        {    0,    9,   19,    29,    39,    49,    59,    69,    79,    89,    0 },
    };
    public static ObscuredFloat[,] fRatePetUpg = {
        {  100f,  100f,  100f,  100f,   90f,   80f,   65f,   50f,   40f,   30f,   0f },
        {  100f,  100f,  100f,   90f,   80f,   65f,   50f,   40f,   30f,   20f,   0f },
        {  100f,  100f,   90f,   80f,   65f,   50f,   40f,   30f,   20f,   10f,   0f },
    };
    public static ObscuredFloat[] fRateItemUpg = {
        100f,  100f,   95f,   90f,   80f,   70f,   60f,   50f,   40f,   30f,   20f,

    };
    /// <summary>
    /// Extra item levels added per enchant step in GetStatConvert, so a valid enchant is 0 to 10;
    /// enchant 10 adds 20 levels and enchant 6 adds 7.
    /// </summary>
    public static ObscuredInt[] nLevelItemUpg = {
        0, 1, 2, 3, 4, 5, 7, 9, 12, 16, 20,
    };

    public static ObscuredString strADCZoneID = string.Empty;
    public static Ads eAds = Ads.eNone;

    /// <summary>
    /// Reads the stored count for a start item, using the enum value as its index into
    /// save.nStartItem.
    /// </summary>
    public static int GetStartItem( StartItem eItem ) { return (int)save.nStartItem[(int)eItem]; }
    public static int AddStartItem( StartItem eItem ) { 
        // The random item stores a roll of 1 to 8 (the int Range excludes 9), which picks one case
        // in eRandBoost and nRandBoost; every other item just counts up by one.
        if( eItem == StartItem.eRandom ) save.nStartItem[(int)eItem] = UnityEngine.Random.Range( 1, 9 );
        else save.nStartItem[(int)eItem]++;
        return (int)save.nStartItem[(int)eItem];
    }

    public static ObscuredInt nDifficult = 0;    
    public static bool bNewRecordCombo = false;
    public static bool bNewRecordPerfect = false;

    #region Player Unit Pet Equipment
    public static PlayerUnitData GetPlayerUnit(short sID) {
        // A miss adds an empty PlayerUnitData, so this never returns null, but calling it grows
        // save.dictUnit.
        if (!save.dictUnit.ContainsKey((ObscuredShort)sID)) {
            save.dictUnit.Add((ObscuredShort)sID, new PlayerUnitData());
        }
        return save.dictUnit[(ObscuredShort)sID];
    }
    public static void SetPlayerUnit(short sID, bool bOwn = false, int nLevel = 0) {
        PlayerUnitData data = GetPlayerUnit(sID);
        data.bOwn = bOwn;
        data.nLevel = nLevel;
    }

    /// <summary>
    /// Unlike the unit and pet lookups this adds nothing and returns null for an unknown uid;
    /// callers such as GetStatEquip handle that null.
    /// </summary>
    public static PlayerEquipData GetPlayerItem(long uid) {
        if (!save.dictEquip.ContainsKey((ObscuredLong)uid))
            return null;
        return save.dictEquip[(ObscuredLong)uid];
    }
    public static void AddPlayerItem(PlayerEquipData data) {
        // Dictionary.Add throws on a UID that is already stored; CreateRandomItem takes UIDs from
        // save.ItemUID++, which gives each new item its own one.
        save.dictEquip.Add(data.UID, data);     
    }
    public static void UpgPlayerItem(short sID) {
    }


    public static PlayerPetData GetPlayerPet(short sID) {    
        // Creates a default pet record on a miss, the same way GetPlayerUnit does for units.
        if (!save.dictPet.ContainsKey((ObscuredShort)sID)) {
            save.dictPet.Add((ObscuredShort)sID, new PlayerPetData());
        }
        return save.dictPet[(ObscuredShort)sID];
    }
    public static void SetPlayerPet(short sID, bool bOwn = false, int nLevel = 0) {
        PlayerPetData data = GetPlayerPet(sID);
        data.bOwn = bOwn;
        data.nLevel = nLevel;
    }
    public static void UpgPlayerPet(short sID) {
        PlayerPetData data = GetPlayerPet(sID);
        // Only owned pets level up, and level 10 is the cap that the max-level locks and counts
        // test with >= 10.
        if (!data.bOwn)
            return;
        if (data.nLevel >= 10)
            return;
        data.nLevel++;
    }

    public static int GetPetPower( short sID ) {
        PetData data = BData.GetPet( sID );
        PlayerPetData pData = GetPlayerPet( sID );
        // Power grows linearly with the owned level: base nPower plus nGrow per level, so a base
        // of 50 with growth 5 at level 3 gives 65.
        return ( data.nPower + data.nGrow * pData.nLevel );
    }
    public static float GetUnitPower1(short sID) {
        UnitData data = BData.GetUnit(sID);
        PlayerUnitData pData = GetPlayerUnit(sID);
        // Same linear rule as GetPetPower for the unit's first special value; GetUnitPower2 does
        // it for the second.
        return (data.fSp1 + data.fSp1Grow * pData.nLevel);        
    }
    public static float GetUnitPower2(short sID) {
        UnitData data = BData.GetUnit(sID);
        PlayerUnitData pData = GetPlayerUnit(sID);
        return (data.fSp2 + data.fSp2Grow * pData.nLevel);
    }
    #endregion

    public static string GetStartItemName( StartItem eType, int nNum = -1 ) {
        string strName = string.Empty;
        switch (eType) {
        // nNum of -1 means no level was passed, so the stored count from save is shown instead;
        // only the first three items carry a level suffix.
        case StartItem.eHealth:     strName = BData.GetString("UI0013") + " Lv."+(nNum!=-1?nNum.ToString():save.nStartItem[(int)eType].ToString()); break;
        case StartItem.eRhythm:     strName = BData.GetString("UI0014") + " Lv."+(nNum!=-1?nNum.ToString():save.nStartItem[(int)eType].ToString()); break;
        case StartItem.eAtk:        strName = BData.GetString("UI0015") + " Lv."+(nNum!=-1?nNum.ToString():save.nStartItem[(int)eType].ToString()); break;
        case StartItem.eMoreHealth: strName = BData.GetString("UI0016"); break;
        case StartItem.eItemDuration:  strName = BData.GetString("UI0017"); break;
        case StartItem.eExpDouble:  strName = BData.GetString("UI0018"); break;
        case StartItem.eStartCharge:strName = BData.GetString("UI0019"); break;
        case StartItem.eRevive:     strName = BData.GetString("UI0020"); break;
        case StartItem.eRandom:     strName = BData.GetString("UI0021"); break;
        }
        return strName;
    }

    #region Unit,Item,Pet Unlock
    public static bool CheckUnlockUnit(short sID) {
        UnitData data = BData.GetUnit(sID);
        // Unit unlocks are stored as a lock type with up to two values in the unit table and
        // checked by the shared rule below.
        return CheckUnlock(data.eLock, data.nLock1, data.nLock2);
    }

    public static bool CheckUnlock( Lock eType, int nVal1, int nVal2 = 0) {
        switch (eType) {
        // Each case reads one condition from the save; an account-level lock, and any type without
        // a case, counts as unlocked.
        case Lock.eNone:        return true;
        case Lock.ePetOwn:      return Info.GetPlayerPet((short)nVal1).bOwn;
        case Lock.eCharOwn:     return Info.GetPlayerUnit((short)nVal1).bOwn;
        case Lock.ePetMaxLv:    return Info.GetPlayerPet((short)nVal1).nLevel >= 10;
        case Lock.eCharMaxLv:   return Info.GetPlayerUnit((short)nVal1).nLevel >= 10;
        case Lock.eCountMaxLvPet:return nCountMaxPet >= nVal1;
        case Lock.eCountMaxLvChar: return nCountMaxChar >= nVal1;
        case Lock.eCountAllChar:return nCountChar >= nVal1;
        case Lock.eCountAllPet: return nCountPet >= nVal1;
        case Lock.eMaxScore:    return (int)save.nMaxScore >= nVal1;
        case Lock.eAccountLv:   return true;
        // Here nVal1 is an index into save.nStartItem and nVal2 the count it must reach.
        case Lock.eStartItem:   return (int)save.nStartItem[nVal1] >= nVal2;
        }
        return true;
    }
    #endregion

    #region Unit,Pet,Item Lock
    public static int nCountChar {
        get { int nCount = 0;
            // Each call copies the values into a new list and counts the owned ones; the other
            // count properties below follow the same pattern.
            List<PlayerUnitData> list = new List<PlayerUnitData>(save.dictUnit.Values);
            for (int i = 0; i < list.Count; ++i) {
                if (list[i].bOwn) nCount++;
            }
            return nCount;
        }
    }

    public static int nCountItem {
        get {
            return save.dictEquip.Count;
        }
    }

    public static int nCountMaxChar {
        get {
            int nCount = 0;
            List<PlayerUnitData> list = new List<PlayerUnitData>(save.dictUnit.Values);
            for (int i = 0; i < list.Count; ++i) {
                // Counts records at level 10 or above whether owned or not.
                if (list[i].nLevel >= 10) nCount++;
            }
            return nCount;
        }
    }

    public static int nCountMaxItem {
        get {
            int nCount = 0;
            List<PlayerEquipData> list = new List<PlayerEquipData>(save.dictEquip.Values);
            for (int i = 0; i < list.Count; ++i) {
                // An item counts as maxed at enchant 10, the highest index nLevelItemUpg accepts.
                if (list[i].nItemEnchant >= 10) nCount++;
            }
            return nCount;
        }
    }

    public static int nCountPet {
        get {
            int nCount = 0;
            List<PlayerPetData> list = new List<PlayerPetData>(save.dictPet.Values);
            for (int i = 0; i < list.Count; ++i) {
                if (list[i].bOwn) nCount++;
            }
            return nCount;
        }
    }
    public static int nCountMaxPet {
        get {
            int nCount = 0;
            List<PlayerPetData> list = new List<PlayerPetData>(save.dictPet.Values);
            for (int i = 0; i < list.Count; ++i) {
                if (list[i].nLevel >= 10) nCount++;
            }
            return nCount;
        }
    }
    #endregion

    #region Exp Level
    public static int CheckLevel() {
        // save.nExp holds total experience; this peels off each level's cost in turn and leaves
        // the remainder as progress into the current level.
        int nTotalExp = (int)save.nExp, nNeed = 0;
        for (int i = 0; i < 99; ++i) {
            nNeed = GetNeedExp(i);
            // Example: 200 total exp pays 10 for level 1 (190 left) and 160 for level 2 (30 left);
            // 30 is less than the 310 level 3 needs, so nLevel becomes 3 and nCurExp 30.
            if (nTotalExp < nNeed) {
                nLevel = i + 1;
                nCurExp = nTotalExp;
                return (int)nLevel;
            } else {
                nTotalExp -= nNeed;
            }
        }
        // Only reached when all 99 costs are paid; nCurExp is not updated on this path.
        nLevel = 99;
        return (int)nLevel;
    }

    public static int GetNeedExp(int i) {
        // Linear cost: index 0 needs 10, index 1 needs 160, and each further index adds 150.
        return 10 + 150 * i;
    }

    public static int GetTraitNeedExp(int i) {
        return 100 + 10 * i;
    }

    public static bool CanLevelUp() {
        // save.nExp is the total, so it is compared to the total that the next level needs.
        int nNeed = 0;
        // Sums the costs of indices 0 through nLevel - 1, so nLevel must already have been set by
        // CheckLevel.
        for (int i = 0; i < (int)Info.nLevel; ++i) nNeed += GetNeedExp(i);
        return ((int)save.nExp >= nNeed);
    }
    #endregion
    
    public static Stat eRandBoost {
        get {
            // Turns the stored roll of 1 to 8 from AddStartItem into a stat; nRandBoost maps the
            // same roll to its amount, so roll 6 means eGold with 100.
            int nRand = (int)save.nStartItem[ (int)StartItem.eRandom];
            switch( nRand ) {
            case 1:     return Stat.eHeal;
            case 2:     return Stat.eCrRate;
            case 3:     return Stat.eRetain;
            case 4:     return Stat.eStartC;
            case 5:     return Stat.eScore;
            case 6:     return Stat.eGold;
            case 7:     return Stat.eEvade;
                case 8: return Stat.eSpeed;
            }
            // A roll of 0, or any value outside 1 to 8, gives no boost; nRandBoost returns 0 for
            // the same cases.
            return Stat.eNone;
        }
    }
    public static int nRandBoost {
        get {
            int nRand = (int)save.nStartItem[ (int)StartItem.eRandom];
            switch( nRand ) {
            case 1:     return 25;
            case 2:     return 20;
            case 3:     return 20;
            case 4:     return 50;
            case 5:     return 10;
            case 6:     return 100;
            case 7:     return 50;
                case 8: return 30;
            }
            return 0;
        }
    }

    public static void PlaySound(string strName) {
        // Prefers the main page's sound player, then the battle page's, and only with neither does
        // it play a one-shot clip at the origin at full volume.
        if( PageMain.obj != null ) {
            PageMain.obj.PlaySound(strName);
        } else if( PageBattle.obj != null ) {
            PageBattle.obj.PlaySound(strName);
        } else {
            AudioSource.PlayClipAtPoint( RSMgr.GetAudio( strName ), Vector3.zero, 1f );
        }
    }
    /// <summary>
    /// Check if any ads are availble or not, return true if one is.
    /// </summary>
    public static bool CanAds() {
        // Checks the three ad services in order and stops at the first one that has a video ready.
        if( UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo")) return true;
        if( Vungle.isAdvertAvailable() ) return true;
        if( AdColony.IsV4VCAvailable( strADCZoneID ) ) return true;
        return false;
    }

    public static void AddBoostSet(int nNum) {
        // Adds to the five boost start items only; the leveled items and the random roll are left
        // as they are.
        save.nStartItem[(int)StartItem.eExpDouble] += nNum;
        save.nStartItem[(int)StartItem.eItemDuration] += nNum;
        save.nStartItem[(int)StartItem.eMoreHealth] += nNum;
        save.nStartItem[(int)StartItem.eRevive] += nNum;
        save.nStartItem[(int)StartItem.eStartCharge] += nNum;
    }

    #region Daily

    /// <summary>
    /// Every daily getter reads "Daily{slot}{field}" with 0 as the default, so a slot that was
    /// never generated reads as type 0, target 0 and not complete.
    /// </summary>
    public static short GetDailyIndex(int nSlot) { return (short)ObscuredPrefs.GetInt( "Daily"+(nSlot).ToString()+"Type" , 0 ); }
    public static int GetDailyProg(int nSlot) { return ObscuredPrefs.GetInt( "Daily"+(nSlot).ToString()+"Prog", 0 ); }
    public static int GetDailyNum(int nSlot) { return ObscuredPrefs.GetInt( "Daily"+(nSlot).ToString()+"Num", 0 ); }
    public static int GetDailyReward(int nSlot) { return ObscuredPrefs.GetInt( "Daily"+(nSlot).ToString()+"Reward", 0 ); }
    public static bool GetDailyComplete( int nSlot ) { return ObscuredPrefs.GetInt( "Daily"+(nSlot).ToString()+"Complete", 0) > 0; }    

    public static void AddDailyProgress( Daily eType, int nNum, Operation eOper ) {
        // Computes a new value for each slot but stores it only in slots whose mission type
        // matches eType, so one event can advance several slots.
        for (int i = 0; i < 3; ++i) {
            DailyData data = BData.GetDaily(GetDailyIndex(i));
            int nVal = GetDailyProg(i);
            switch (eOper) {
            case Operation.eAdd: nVal += nNum; break;
            // eMax keeps the best value seen and eMin the lowest; eMin starts from the stored
            // progress, which is 0 after CreateDaily.
            case Operation.eMax: nVal = Mathf.Max(nNum, nVal); break;
            case Operation.eMin: nVal = Mathf.Min(nNum, nVal); break;
            case Operation.eOverwrite: nVal = nNum; break;
            }            
            if( eType == data.eType )
                ObscuredPrefs.SetInt( "Daily"+i.ToString()+"Prog", nVal);
        }       
    }

    public static void CheckNewDaily() {
        int nDay = ObscuredPrefs.GetInt( "DailyDateDay", 0);
        int nMonth = ObscuredPrefs.GetInt( "DailyDateMonth", 0);
        int nYear = ObscuredPrefs.GetInt( "DailyDateYear", 0);
        // Any difference from today's date, including the all-zero defaults on first run,
        // regenerates the whole set.
        if( nDay != System.DateTime.Today.Day ||
            nMonth != System.DateTime.Today.Month ||
            nYear != System.DateTime.Today.Year )
            CreateDaily();
    }

    public static void DailyRefresh() {
        // An ad-driven refresh is allowed once per set; CreateDaily(false) sets this flag and a
        // date-triggered generation clears it.
        if (ObscuredPrefs.GetInt("DailyADRefresh", 0) >= 1)
            return;
        CreateDaily(false);
    }

    /// <summary>
    /// Create new daily and save.
    /// </summary>
    protected static void CreateDaily( bool bAdInit = true ) {
        // Stores today's date first so CheckNewDaily will not regenerate again the same day.
        ObscuredPrefs.SetInt( "DailyDateDay", System.DateTime.Today.Day);
        ObscuredPrefs.SetInt( "DailyDateMonth", System.DateTime.Today.Month);
        ObscuredPrefs.SetInt( "DailyDateYear", System.DateTime.Today.Year);
        // Scales the player's level to 0..1 (level 1 gives 0, level 99 gives 1); targets and
        // rewards are interpolated between their min and max with it.
        float f = (int)Info.nLevel - 1;
        f /= 98f;
        List<short> listDailyRand = new List<short>();
        listDailyRand.Add( (short)Daily.eBattle0 );
        listDailyRand.Add( (short)Daily.eBattle3 );
        listDailyRand.Add( (short)Daily.eBattle5 );
        listDailyRand.Add( (short)Daily.eGoldMon );
        listDailyRand.Add( (short)Daily.eScore0 );
        listDailyRand.Add( (short)Daily.eScore2 );

        // Each basic mission is listed twice, so it is twice as likely as each single-entry
        // mission below.
        listDailyRand.Add( (short)Daily.eBattle0 );
        listDailyRand.Add( (short)Daily.eBattle3 );
        listDailyRand.Add( (short)Daily.eBattle5 );
        listDailyRand.Add( (short)Daily.eGoldMon );
        listDailyRand.Add( (short)Daily.eScore0 );
        listDailyRand.Add( (short)Daily.eScore2 );

        int nCountChar = Info.nCountChar;
        int nCountItem = Info.nCountItem;
        int nCountPet = Info.nCountPet;

        // Collection missions are offered only while fewer than the table's unit or pet count
        // minus five are owned.
        if (nCountChar < BData.dictUnit.Count - 5) {
            listDailyRand.Add((short)Daily.eTotalChar);
        }
        listDailyRand.Add((short)Daily.eComboBad);
        if (nCountPet < BData.dictPet.Count - 5) {
            listDailyRand.Add((short)Daily.eTotalPet);
        }
        // Upgrade missions need at least one owned record that is below the max level.
        if (nCountChar > Info.nCountMaxChar) {
            listDailyRand.Add((short)Daily.eUpgChar);            
        }
        listDailyRand.Add((short)Daily.eMilestone);
        if (nCountPet > Info.nCountMaxPet) {
            listDailyRand.Add((short)Daily.eUpgPet);            
        }
        for (int i = 0; i < 3; ++i) {
            int nR = UnityEngine.Random.Range(0, listDailyRand.Count);
            short sDaily = listDailyRand[nR];
            // Picking any of the single-entry missions removes all of them, so a set holds at most
            // one of these.
            if (sDaily == (short)Daily.eTotalChar || sDaily == (short)Daily.eComboBad || sDaily == (short)Daily.eTotalPet || sDaily == (short)Daily.eUpgChar || sDaily == (short)Daily.eMilestone || sDaily == (short)Daily.eUpgPet) {
                listDailyRand.Remove((short)Daily.eTotalChar);
                listDailyRand.Remove((short)Daily.eComboBad);
                listDailyRand.Remove((short)Daily.eTotalPet);
                listDailyRand.Remove((short)Daily.eUpgChar);
                listDailyRand.Remove((short)Daily.eMilestone);
                listDailyRand.Remove((short)Daily.eUpgPet);
            }
            // Called twice to remove both copies of a basic mission, so no type repeats across the
            // three slots.
            listDailyRand.Remove(sDaily);
            listDailyRand.Remove(sDaily);
            DailyData data = BData.GetDaily(sDaily);
            // Example: min 10, max 110 at level 50 gives f = 49/98 = 0.5 and a target of 60.
            int nNum = (int)( (float)data.nNumMin + ( (float)data.nNumMax - data.nNumMin ) * f );
            if( data.eType == Daily.eScore ) {
                // Score missions grow much more slowly at low levels: with min 10, max 110 and f
                // 0.5 the target is 10 + 100 * 0.05 + 100 * 0.1 = 25, while at f 1 it still
                // reaches 110.
                nNum = (int)( (float)data.nNumMin + ( (float)data.nNumMax - data.nNumMin ) * ( f*f*0.2f ) + ( (float)data.nNumMax - data.nNumMin ) * f*f*f*0.8f );
            }
            int nReward = (int)( (float)data.nRewardMin + ( (float)data.nRewardMax - data.nRewardMin ) * f );
            ObscuredPrefs.SetInt( "Daily"+i.ToString()+"Type", data.sID );
            ObscuredPrefs.SetInt( "Daily"+i.ToString()+"Num", nNum );
            ObscuredPrefs.SetInt( "Daily"+i.ToString()+"Reward", nReward );
            // Progress and completion restart at 0 for each new slot.
            ObscuredPrefs.SetInt( "Daily"+i.ToString()+"Prog", 0 );
            ObscuredPrefs.SetInt( "Daily"+i.ToString()+"Complete", 0 );
        }
        // Makes CheckDaily report true until something elsewhere resets this key.
        ObscuredPrefs.SetInt( "DailyChanged", 1 );

        if( !bAdInit ) {
            ObscuredPrefs.SetInt( "DailyADRefresh", 1 );            
        } else ObscuredPrefs.SetInt( "DailyADRefresh", 0 );

        // Both UI refreshes are skipped when those objects do not exist, so this can run from any
        // scene.
        if( PageMain.obj != null ) PageMain.obj.RefreshAlarm();
        if( PopupDaily.single != null ) PopupDaily.single.Refresh();
    }

    /// <summary>
    /// Check if daily has been completed or not.
    /// </summary>
    public static bool CheckDaily() {
        // A freshly generated set counts as something to show, even before any progress.
        if (ObscuredPrefs.GetInt("DailyChanged", 0) >= 1) return true;
        for (int i = 0; i < 3; ++i) {
            // Slots already completed are skipped, so only unclaimed finished missions make this
            // true.
            if (GetDailyComplete(i)) continue;
            if (GetDailyProg(i) >= GetDailyNum(i))
                return true;
        }
        return false;
    }
        #endregion

        #region NPC
        public static short GetBeatNPC() {
        // Walks the NPC keys from the end of the key list and returns the first that is not yet
        // beaten and whose score the best score reaches; -1 means none.
        List<short> list = new List<short>(BData.dictNPC.Keys);
        int n = 0;
        for (int i = 0; i < list.Count; ++i) {
            n = list.Count - 1 - i;
            if (save.listBeatNPC.Contains(list[n])) continue;
            if ((int)save.nMaxScore >= BData.GetNPC(list[n]).nScore) return list[n];
        }
        return -1;
    }
    #endregion


    #region UserName
    public static string GetUserName() {
        // The stored name, defaulting to "You", is replaced by the Google Play Games name whenever
        // that login is active.
        string strName = PlayerPrefs.GetString("UserName", "You");
        if (GPGSMgr.single.bLogin) {
            strName = GPGSMgr.single.GetNameGPGS();
        }
        return strName;
    }
    #endregion

    #region Traits
    public static int GetTrait(Trait eID) {
        // A trait missing from the save is added at level 0, so the lookup never fails.
        if (!save.dictTrait.ContainsKey(eID)) {
            save.dictTrait.Add(eID, 0);            
        }
        return (int)save.dictTrait[eID];
    }
    public static bool AddTrait(Trait eID, bool bConsume = true) {
        TraitData data = BData.GetTrait(eID);
        int nCur = GetTrait(eID);
        // Returns false at the trait's max level without spending anything; with bConsume false
        // the level rises for free.
        if (nCur >= data.nMax) return false;
        if (bConsume) {
            save.nTrait -= data.nCost;
            // The remaining trait points are also copied into PlayerPrefs under "Trait".
            PlayerPrefs.SetInt("Trait", (int)save.nTrait);
        }
        save.dictTrait[eID] = nCur + 1;
        return true;
    }
    public static float GetTraitFactor(Trait eID) {
        TraitData data = BData.GetTrait(eID);
        // Linear bonus: fGrow per trait level, so growth 0.5 at level 4 gives 2.
        return data.fGrow * GetTrait(eID);
    }
    public static float[] GetTraitStat() {
        // Builds one total per stat; several traits tied to the same stat add together, and traits
        // with eNone are skipped.
        float[] fArr = new float[(int)Stat.eMax];
        TraitData data;
        for (int i = 0; i < (int)Trait.eMax; ++i) {
            data = BData.GetTrait((Trait)i);
            if (data.eStat == CALMENO.Stat.eNone) continue;
            fArr[(int)data.eStat] += data.fGrow * GetTrait((Trait)i);
        }
        return fArr;
    }
    public static string GetStatName(CALMENO.Stat eStat) {
        // Builds a string key from the 1-based stat number padded to two digits, so stat 4 reads
        // "STAT005".
        return BData.GetString("STAT0" + (1 + (int) eStat).ToString("00") );
    }
    #endregion

    #region Item
    public static float[] GetStatEquip(long uid) { return GetStatEquip( GetPlayerItem(uid)); }
    /// <summary>
    /// A null item yields an all-zero array, so callers can pass an unknown uid.
    /// </summary>
    public static float[] GetStatEquip(PlayerEquipData mData) {
        float[] fArr = new float[(int)Stat.eMax];
        if (mData == null) return fArr;
        for (int i = 0; i < 4; ++i) {
            if ((int)mData.eStat[i] < 0) continue;
            // Assigns rather than adds, and relies on CreateRandomItem never rolling the same stat
            // twice on one item.
            fArr[(int)mData.eStat[i]] = GetStatConvert(mData, i, (int)mData.nItemEnchant);
        }
        return fArr;
    }

    /// <summary>
    /// Each stat's range moves from (nMin1, nMax1) toward (nMin2, nMax2) as the item's effective
    /// level rises, and the rolled fFactor then picks a point inside that range.
    /// </summary>
    public static float GetStatConvert(PlayerEquipData data, int nSlot, int nEnchant) {
        if (data.eStat[nSlot] == CALMENO.Stat.eNone)
            return 0;
        float fFactor = data.fFactor[nSlot];
        StatData sData = BData.GetStat(data.eStat[nSlot]);
        // Effective level is base level + 1 + enchant bonus, in hundredths: level 9 at enchant 2
        // gives (9 + 1 + 2) * 0.01 = 0.12; nEnchant must stay within 0 to 10.
        float fCurLevel = (data.nItemLevel+1+Info.nLevelItemUpg[nEnchant]) * 0.01f;
        float fMax = sData.nMax1 + (sData.nMax2-sData.nMax1) * fCurLevel;
        float fMin = sData.nMin1 + (sData.nMin2-sData.nMin1) * fCurLevel;
        // With a factor of 0.5 the result is the midpoint of min and max, rounded to a whole
        // number when the stat table asks for it.
        if (sData.bRound)
            return Mathf.Round(fMin + ( fMax - fMin ) * fFactor);
        else return fMin + ( fMax - fMin ) * fFactor;
    }

    public static List<Stat> GetAvailableStat(Equip eEquip) {
        List<Stat> listStat = new List<Stat>();
        // Walks the Stat enum from eBAtk up to eMax and keeps those the stat table allows on this
        // equip slot.
        for (Stat i = Stat.eBAtk; i < Stat.eMax; ++i) {
            if (BData.dictStat[i].bType[(int)eEquip])
                listStat.Add(i);
        }
        return listStat;       
    }
    /// <summary>
    /// We roll random option item,
    /// STAT1 : fixed by equip type (ring rolls a random one), fFactor[0]
    /// then one more random option per grade, fFactor[1]..fFactor[3]
    /// DO NOT OVERLAP SAME TYPED OPTION
    /// </summary>
    public static PlayerEquipData CreateRandomItem(int nLevel, byte byGrade) {
        // Only builds the item; the caller has to add it with AddPlayerItem.
        PlayerEquipData pData = new PlayerEquipData();
        pData.UID = save.ItemUID++;
        pData.bNew = true;
        pData.byGrade = byGrade;
        // The int Range excludes its upper bound, so the + 1 lets eTrinket be rolled.
        Equip eEquip = (Equip)UnityEngine.Random.Range(0, (int)Equip.eTrinket + 1);
        pData.sID = BData.GetEquip(eEquip, nLevel);
        // Higher grades raise the item level: S adds 5, A 3, B 1, anything else 0.
        int nInc = byGrade == (int)ItemGrade.S ? 5 : byGrade == (int)ItemGrade.A ? 3 : byGrade == (int)ItemGrade.B ? 1 : 0;
        pData.nItemLevel = (nLevel + nInc);
        List<Stat> listStat = GetAvailableStat(eEquip);
        switch (eEquip) {
        case Equip.eWeapon:
            pData.eStat[0] = Stat.eRAtk;
            // The float Range includes both ends, so a factor of exactly 0 or 1 is possible.
            pData.fFactor[0] = UnityEngine.Random.Range(0.00f, 1.00f);
            break;
        case Equip.eArmor:
            pData.eStat[0] = Stat.eRDef;
            pData.fFactor[0] = UnityEngine.Random.Range(0.00f, 1.00f);
            break;
        case Equip.eRing:
            pData.eStat[0] = listStat[UnityEngine.Random.Range(0, listStat.Count)];
            pData.fFactor[0] = UnityEngine.Random.Range(0.00f, 1.00f);
            break;
        case Equip.eTrinket:
            pData.eStat[0] = Stat.eRScore;
            pData.fFactor[0] = UnityEngine.Random.Range(0.00f, 1.00f);
            break;
        }
        // Removes the main stat so the extra options cannot repeat it; each extra one is removed
        // once picked.
        listStat.Remove(pData.eStat[0]);
        // The grade number sets how many extra options are rolled into slots 1 and up.
        for (int i = 0; i < byGrade; ++i) {
            pData.eStat[i + 1] = listStat[UnityEngine.Random.Range(0, listStat.Count)];
            pData.fFactor[i + 1] = UnityEngine.Random.Range(0.00f, 1.00f);            
            listStat.Remove(pData.eStat[i + 1]);
        }
        return pData;
    }

    public static string[] GetEquipDiffDesc(long uid, bool bMain = false) { return GetEquipDiffDesc(GetPlayerItem(uid), bMain); }
    public static string[] GetEquipDiffDesc(PlayerEquipData data, bool bMain = false) {        
        // Compares the item against whatever is equipped in the same slot; the result is [0]
        // names, [1] values with change markers, and [2] the main stat line when bMain is set.
        EquipData eData = BData.GetEquip((short)data.sID);
        PlayerEquipData pEquipData = GetPlayerItem((long)save.nEquipItem[(int)eData.eType]);
        // A stored -1 means the slot is empty, which hides the change markers in the output.
        bool bEmpty = (long)save.nEquipItem[(int)eData.eType] == -1;
        string[] strR = { string.Empty, string.Empty, string.Empty };
        string strFactor = string.Empty, strColorClose = string.Empty, strColorOpen = string.Empty;
        List<Stat> listStat = new List<Stat>();
        Dictionary<Stat, float> dictItem = new Dictionary<Stat, float>();
        Dictionary<Stat, float> dictEquipped = new Dictionary<Stat, float>();
        for (int i = 0; i < 4; ++i) {
            if(data.eStat[i] == Stat.eNone) continue;
            Stat eS = data.eStat[i];
            if (!listStat.Contains(eS)) listStat.Add(eS);
            if (!dictItem.ContainsKey(eS))
                dictItem.Add(eS, GetStatConvert(data, i, (int)data.nItemEnchant));
        }
        if (pEquipData != null) {
            for (int i = 0; i < 4; ++i) {
                if (pEquipData.eStat[i] == Stat.eNone) continue;
                Stat eS = pEquipData.eStat[i];
                if (!listStat.Contains(eS)) listStat.Add(eS);
                if (!dictEquipped.ContainsKey(eS))
                    dictEquipped.Add(eS, GetStatConvert(pEquipData, i, (int)pEquipData.nItemEnchant));
            }
        } else {
            // With nothing found in the slot every difference is zero, so each row shows "(-)"
            // unless bEmpty hides it.
            dictEquipped = dictItem;
        }
        // Rings have no fixed main stat, so all their stats go into the two columns.
        if( eData.eType == Equip.eRing ) bMain = false;
        for (int i = 0; i < listStat.Count; ++i) {
            // With bMain set, entry 0 goes to strR[2] and entry 1 starts the columns, so a line
            // break first comes before entry 2; otherwise it comes before entry 1.
            if(i>(bMain?1:0)) {
                strR[0] += "\n";
                strR[1] += "\n";
            }
            float fItem = dictItem.ContainsKey(listStat[i]) ? dictItem[listStat[i]] : 0;
            float fEquipped = dictEquipped.ContainsKey(listStat[i]) ? dictEquipped[listStat[i]] : 0;
            // Stats on only one of the two items count as 0 on the other, so a stat the equipped
            // item lacks shows as a full gain.
            float fDiff = fItem - fEquipped;
            string strPer = Info.bStatPer[(int)listStat[i]] ? "%" : string.Empty;
            // The "####0.#" format keeps at most one decimal, so 12.34 prints as 12.3.
            if(fDiff>0) strFactor = "▲(+"+fDiff.ToString("####0.#")+strPer+")";
            else if(fDiff<0) strFactor = "▼(-"+(-fDiff).ToString("####0.#")+strPer+")";
            else strFactor = "(-)";
            if(fDiff==0) {strColorClose = strColorOpen = string.Empty;}
            else if(fDiff<0) {strColorOpen = "<color='#F3235B'>"; strColorClose = "</color>";}
            else {strColorOpen = "<color='#64FF00'>"; strColorClose = "</color>";}
            if(bMain && i==0)
                strR[2] = strColorOpen+fItem.ToString("####0.#")+strPer+" "+GetStatName(listStat[i])+ ( bEmpty ? string.Empty : " <size='30'>"+strFactor+"</size>" )+ strColorClose; 
            else {
                strR[0] += strColorOpen+"◈"+GetStatName(listStat[i])+strColorClose;
                strR[1] += strColorOpen+fItem.ToString("####0.#")+strPer+(bEmpty?string.Empty:strFactor)+strColorClose;
            }
        }
        return strR;
    }    

    public static int GetEquipSellPrice(long uid) {
        PlayerEquipData data = GetPlayerItem(uid);
        // Example: level 10 gives a base of 200; factors summing to 1.5 give 200 * (0.5 + 0.75) =
        // 250, so rolls can raise the price from half the base to well above it.
        int nPrice = ((int)data.nItemLevel) * 20;
        float fFactor = 0f;
        for (int i = 0; i < 4; ++i) {
            if (data.eStat[i] != Stat.eNone) fFactor += data.fFactor[i];
        }
        return Mathf.RoundToInt(nPrice * (0.5f + fFactor * 0.5f));
    }
    #endregion

    #region Special Resource
    public static Sprite GetSpecialSprite(CALMENO.Special eType) {
        // Maps each special type to its sprite name; types without a case get null.
        switch (eType) {
        case Special.eCharge:   return RSMgr.GetSprite("Sp_Charge");
        case Special.eGoldenTime: return RSMgr.GetSprite("Sp_Golden");
        case Special.eInvincible: return RSMgr.GetSprite("Sp_Invincible");
        case Special.ePerfectAll: return RSMgr.GetSprite("Sp_Perfect");
        case Special.eRecovery: return RSMgr.GetSprite("Sp_Recovery");
        case Special.eSilver:   return RSMgr.GetSprite("Silver");
        case Special.eGold: return RSMgr.GetSprite("Gold");
        case Special.eBubble: return RSMgr.GetSprite("Bubble");
        default: return null;
        }
    }
    #endregion

    #region Item Upgrade Gold/Cash
    
    public static int GetItemCashPrice(int nLevel) {
        // Cash price grows by one per level: level 1 costs 9 and level 5 costs 13.
        return 9 + nLevel - 1;
    }
    public static int GetItem6CashPrice() {
                // Uses the player's level rather than a passed one: at level 1 this is 9 * 5 + 4 =
                // 49.
                return (9 + (int)nLevel - 1) * 5 + 4;
    }

    public static int GetItemGoldPrice(int i) {
        // Scales with player level and the count i: at level 4 with i = 3 the price is 5 * 100 * 3
        // = 1500.
        return ( Info.nLevel + 1)*100*i;
    }
    #endregion

    /// <summary>
    /// Returns the signed step count from ePos to ePos2 across left, center and right: left to
    /// right is 2, right to center is -1, equal positions give 0.
    /// </summary>
    public static int ComparePos( CALMENO.Position ePos, CALMENO.Position ePos2 ) {
        if( ePos == ePos2 ) return 0;
        
        switch(ePos) {
        case CALMENO.Position.eLeft:
            switch(ePos2) {
            case CALMENO.Position.eCenter:  return 1;
            case CALMENO.Position.eRight:   return 2;
            }
            break;
        case CALMENO.Position.eCenter:
            switch(ePos2) {
            case CALMENO.Position.eLeft:    return -1;
            case CALMENO.Position.eRight:   return 1;
            }
            break;
        case CALMENO.Position.eRight:
            switch(ePos2) {
            case CALMENO.Position.eLeft:    return -2;
            case CALMENO.Position.eCenter:  return -1;
            }
            break;
        }
        // Any pair without a case, such as an unlisted position, falls through to 0.
        return 0;
    }
}
