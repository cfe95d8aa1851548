/*
 * Names four equipment kinds, eWeapon through eTrinket, valued zero to three.
 */
namespace CALMENO
{
	public enum Equip
	{
		eWeapon,
		eArmor,
		eRing,
		eTrinket
	}
}
