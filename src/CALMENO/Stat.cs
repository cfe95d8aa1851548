/*
 * Names stat kinds; eNone is -1, so eBAtk is zero and (int)eMax, 37, equals the count of members
 * from eBAtk to eRecoveryHP.
 */
namespace CALMENO
{
	public enum Stat
	{
		eNone = -1,
		eBAtk,
		eRAtk,
		eCAtk,
		eSAtk,
		eBDef,
		eRDef,
		eCDef,
		eCrRate,
		eCrDmg,
		eDashDmg,
		eEvade,
		eBlock,
		eMaxHP,
		eHeal,
		eGold,
		eKillGold,
		eExp,
		eACombo,
		eSpeed,
		eRetain,
		eTiming,
		eScore,
		eRScore,
		eCScore,
		eHScore,
		eAScore,
		eDScore,
		ePScore,
		eKScore,
		eGScore,
		ePreventC,
		eStartC,
		eGCounter,
		eCounterDmg,
		eCLossRate,
		eReviveHP,
		eRecoveryHP,
		eMax
	}
}
