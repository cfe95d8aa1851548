/*
 * Names pet skills; eNone is -1, eAttack is zero and eMax closes the list.
 */
namespace CALMENO
{
	public enum PetSkill
	{
		eNone = -1,
		eAttack,
		eSilver,
		eInvincible,
		eCharge,
		eHealth,
		ePerfect,
		eGold,
		eGoldWave,
		eBubble,
		eMustCri,
		eCriCombo,
		eComboCri,
		eScoreToCoin,
		eCoinToScore,
		eGoldNote,
		eFireBall,
		eWaterShield,
		eShinyDrain,
		eMax
	}
}
