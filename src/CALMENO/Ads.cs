/*
 * Lists ad kinds; eNone is -1, so eBoost starts at zero.
 */
namespace CALMENO
{
	public enum Ads
	{
		eNone = -1,
		eBoost,
		eRevive,
		eGold,
		eDiscount,
		eLvUpCash,
		eDailyRefresh,
		eRefreshChest,
		eRepairItem
	}
}
