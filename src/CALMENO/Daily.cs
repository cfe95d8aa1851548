/*
 * Names daily task kinds; eMax is not last, so eBattle0 and every later member takes a value above
 * eMax.
 */
namespace CALMENO
{
	public enum Daily
	{
		eNone,
		eStage,
		eGold,
		eScore,
		eMaxCombo,
		eKillMon,
		eKillBoss,
		eNewChar,
		eNewItem,
		eNewPet,
		eUpgChar,
		eUpgItem,
		eUpgPet,
		eMax,
		eBattle0,
		eBattle3,
		eBattle5,
		eGoldMon,
		eScore0,
		eScore2,
		eTotalChar,
		eComboBad,
		eTotalPet,
		eMilestone
	}
}
