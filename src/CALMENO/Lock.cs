/*
 * Names lock condition kinds, with eNone at zero and eStartItem last.
 */
namespace CALMENO
{
	public enum Lock
	{
		eNone,
		ePetOwn,
		eCharOwn,
		ePetMaxLv,
		eCharMaxLv,
		eCountMaxLvChar,
		eCountMaxLvPet,
		eCountAllChar,
		eCountAllPet,
		eMaxScore,
		eAccountLv,
		eStartItem
	}
}
