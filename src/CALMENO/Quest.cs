/*
 * Names quest kinds; eNone is -1, so eMonster is zero and eMax is last.
 */
namespace CALMENO
{
	public enum Quest
	{
		eNone = -1,
		eMonster,
		eBoss,
		eGame,
		eGold,
		ePerfect,
		eMaxPerfect,
		eSpecial,
		eMaxCombo,
		eCountChar,
		eCountItem,
		eCountPet,
		eMaxLvChar,
		eMaxLvItem,
		eMaxLvPet,
		eLevel,
		eAttack,
		eBlock,
		eMove,
		eStage,
		eMax
	}
}
