using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

using _R = RSMgr;
using _B = BData;

namespace CALMENO
{
    public class SkillInfo
    {
        public short sID;
        public int nCool;
        public int nDelay;
    }

    #region Save Data Structures

    [System.Serializable]
    public class PlayerUnitData
    {
        public bool bOwn;
        public int nLevel;
    }

    [System.Serializable]
    public class PlayerItemData
    {
        public bool bOwn;
        public int nLevel;
        public int nCount;
    }

    [System.Serializable]
    public class PlayerEquipData
    {
        public ObscuredLong       UID      = 0;
        public ObscuredShort      sID      = 0;
        public ObscuredByte       byGrade  = 0;

        public Stat[]             eStat    = { Stat.eNone,  Stat.eNone,  Stat.eNone,  Stat.eNone  };
        public ObscuredFloat[]    fFactor  = { 0.0f,        0.0f,        0.0f,        0.0f        };
        public ObscuredBool[]     bEnchant = { false,       false,       false,       false       };

        public ObscuredInt        nSpecial = 0;
        public ObscuredFloat      fSpecial = 0;

        public ObscuredInt        nItemLevel  = 0;
        public ObscuredInt        nItemEnchant = 0;

        public ObscuredBool       bNew     = true;
    }

    [System.Serializable]
    public class PlayerPetData
    {
        public bool         bOwn;
        public int          nLevel;
        public int          nCount;
    }
    #endregion

    #region Data Structures
    public class MonsterData
    {
        public short      sID;
        public float      fHP;

        public string     strSprite;

        public int        nPower;
        public int        nGold;

        public short[]    sSkill;
    }

    public class SkillData
    {
        public short        sID;
        public PatternType  eType;

        public int          nCool;
        public string[]     strPattern;
    }

    public class WaveData
    {
        public float        fDist;

        public LineObj      eObj;
        public bool         bBoss;
        public short        sID;

        public bool         bRand;
        public bool         bInfinite;
    }

    public class EquipData
    {
        public short        sID;
        public Equip        eType;

        public string       strName;
        public string       strSprite;

        public int          nMinLevel;
        public int          nMaxLevel;
    }

    public class UnitData
    {
        public short        sID;

        public string       strName;
        public string       strDesc;
        public string       strSprite;

        public byte         byGrade;

        public int          nPrice;
        public int          nCash;

        public int          nUpgCost;
        public int          nUpgGrow;

        public float        fAtk;

        public int          nMaxHP;
        public int          nGrowHP;

        public int          nBAtk;

        public float        fSp1;
        public float        fSp1Grow;

        public float        fSp2;
        public float        fSp2Grow;

        public float        fTurn;
        public float        fTurnGrow;

        public Lock         eLock;
        public int          nLock1;
        public int          nLock2;
    }

    public class NPCData
    {
        public short        sID;
        public string       strName;

        public short        sCharID;

        public int          nScore;
        public int          nReward;

        public bool         bPlayer;
    }

    public class QuestData
    {
        public short        sID;
        public Quest        eType;
        public byte         byStep;

        public string       strName;
        public string       strDesc;
        public int          nNeed;

        public int          nGold;
        public int          nCash;
    }

    public class PetData
    {
        public short        sID;
        public PetSkill     eType;
        public byte         byGrade;

        public string       strName;
        public string       strDesc;
        public string       strSprite;

        public int          nPower;
        public int          nGrow;

        public int          nCash;
    }

    public class StageData
    {
        public short        sID;

        public string       strTopBG;
        public string       strFloor;
        public string       strName;

        public int          nMusic;
        public float        fPitch;
        public int          nDropMin;
        public int          nDropMax;

        public int          nNoteSpd;
        public int          nNoteMax;
        public float        fRetain;

        public int          nProjectile;
    }

    public class DailyData
    {
        public short        sID;

        public Daily        eType;
        public string       strDesc;

        public int          nNumMin;
        public int          nNumMax;
        public int          nRewardMin;
        public int          nRewardMax;
    }

    public class TraitData
    {
        public Trait        eID;
        public string       strName;
        public string       strDesc;
        public int          nLevel;
        public int          nCost;
        public int          nMax;
        public float        fGrow;

        public Trait        ePre;
        public Stat         eStat;
    }

    public class StatData
    {
        public Stat         eType;
        public bool[]       bType;
        public bool         bRound;

        public int          nMin1;
        public int          nMax1;

        public int          nMin2;
        public int          nMax2;
    }

    [System.Serializable]
    public class SaveData
    {
        public ObscuredLong       ItemUID                                  = 1;
        public ObscuredInt        nLastRewardedLevel                       = 1;

        public ObscuredInt        nExp    = 0;

        public ObscuredInt        nGold   = 0;
        public ObscuredInt        nCash   = 0;

        public ObscuredInt        nMaxScore = 0;
        public ObscuredInt        nMaxGold = 0;

        public ObscuredInt        nTrait  = 0;
        public ObscuredInt        nTraitExp = 0;
        public ObscuredInt        nAccTrait = 0;

        public ObscuredInt        nManaPoint = 0;

        public ObscuredShort      sEquipUnit = -1;
        public ObscuredShort      sEquipPet = -1;
        public ObscuredShort      sLastUnit = -1;         
        public ObscuredShort[]    sEquip = { -1, -1, -1, -1 };

        public ObscuredLong[]     nEquipItem = { -1, -1, -1, -1 };
        public ObscuredInt[]      nStartItem = { 0, 0, 0, 0, 0, 0, 0, 0, 0 };

        public Dictionary<ObscuredShort, PlayerUnitData>  dictUnit = new Dictionary<ObscuredShort, PlayerUnitData>();
        public Dictionary<ObscuredShort, PlayerItemData>  dictItem = new Dictionary<ObscuredShort, PlayerItemData>();
        public Dictionary<ObscuredLong, PlayerEquipData>  dictEquip = new Dictionary<ObscuredLong, PlayerEquipData>();
        public Dictionary<ObscuredShort, PlayerPetData>   dictPet = new Dictionary<ObscuredShort, PlayerPetData>();
        public Dictionary<Trait, ObscuredInt>             dictTrait = new Dictionary<Trait, ObscuredInt>();

        public Statistics                         stat = new Statistics();

        public List<ObscuredShort>                listQuest = new List<ObscuredShort>();
        public List<ObscuredShort>                listBeatNPC = new List<ObscuredShort>();

        public ObscuredBool       bMusic = true;
        public ObscuredBool       bSound = true;

        public ObscuredShort      sLang = 0;
        public ObscuredBool       bLang = false;

        public ObscuredBool       bPreLoad = false;
        public ObscuredBool       bFreeLoad = false;

        public ObscuredBool       bPaidReward = false;
    }

    [System.Serializable]
    public class Statistics
    {
        public ObscuredInt[]       nAdj = { 0, 0, 0, 0, 0 };

        public ObscuredInt         nGame = 0;
        public ObscuredInt         nGold = 0;

        public ObscuredInt         nSpecial = 0;
        public ObscuredInt         nDef = 0;
        public ObscuredInt         nAtk = 0;
        public ObscuredInt         nMove = 0;
        public ObscuredInt         nProj = 0;

        public ObscuredInt         nMon = 0;
        public ObscuredInt         nBoss = 0;

        public ObscuredInt         nMaxCombo = 0;
        public ObscuredInt         nMaxPerfect = 0;
        public ObscuredInt         nMaxStage = 0;

        public static Statistics operator +(Statistics a, Statistics b)
        {
            Statistics c = new Statistics();

            c.nAdj[0] = a.nAdj[0] + b.nAdj[0];
            c.nAdj[1] = a.nAdj[1] + b.nAdj[1];
            c.nAdj[2] = a.nAdj[2] + b.nAdj[2];
            c.nAdj[3] = a.nAdj[3] + b.nAdj[3];
            c.nAdj[4] = a.nAdj[4] + b.nAdj[4];

            c.nGame = a.nGame + b.nGame;
            c.nGold = a.nGold + b.nGold;

            c.nSpecial = a.nSpecial + b.nSpecial;
            c.nDef = a.nDef + b.nDef;
            c.nAtk = a.nAtk + b.nAtk;
            c.nMove = a.nMove + b.nMove;
            c.nProj = a.nProj + b.nProj;

            c.nMon = a.nMon + b.nMon;
            c.nBoss = a.nBoss + b.nBoss;

            c.nMaxCombo = a.nMaxCombo > b.nMaxCombo ? a.nMaxCombo : b.nMaxCombo;
            Info.bNewRecordCombo = b.nMaxCombo > a.nMaxCombo ? true : false;

            c.nMaxPerfect = a.nMaxPerfect > b.nMaxPerfect ? a.nMaxPerfect : b.nMaxPerfect;
            Info.bNewRecordPerfect = b.nMaxPerfect > a.nMaxPerfect ? true : false;

            c.nMaxStage = a.nMaxStage > b.nMaxStage ? a.nMaxStage : b.nMaxStage;            
            return c;
        }

    }
    #endregion
}
