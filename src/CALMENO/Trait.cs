/*
 * Shares many names with Stat but not their values: Trait.eCrRate is 4 while Stat.eCrRate is 7, so
 * casting a number between the two picks the wrong member.
 */
namespace CALMENO
{
	public enum Trait
	{
		eNone = -1,
		eBAtk,
		eRAtk,
		eCAtk,
		eSAtk,
		eCrRate,
		eCrDmg,
		eStartC,
		eACombo,
		eBDef,
		eRDef,
		eGCounter,
		eCounterDmg,
		eCLossRate,
		eBadPenalty,
		eGAdjust,
		ePAdjust,
		eCrScore,
		eCrCombo,
		eSpRecovery,
		eSpCharge,
		eSpInvincible,
		eSpGolden,
		eSpPerfect,
		eReviveHP,
		eCharUpCost,
		eItemUpCost,
		ePetUpCost,
		eGoldBonus,
		eRangers,
		eDiscountBoost,
		eMax
	}
}
