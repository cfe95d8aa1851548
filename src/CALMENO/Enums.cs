/*
 * Holds two enums; in Special, eMax comes before eSilver, eGold and eBubble, which take larger
 * values.
 */
namespace CALMENO
{
	public enum StartItem
	{
		eHealth,
		eRhythm,
		eAtk,
		eMoreHealth,
		eItemDuration,
		eExpDouble,
		eStartCharge,
		eRevive,
		eRandom,
		eMax
	}
	public enum Special
	{
		eNone = -1,
		eRecovery,
		eCharge,
		eInvincible,
		ePerfectAll,
		eGoldenTime,
		eMax,
		eSilver,
		eGold,
		eBubble
	}
}
