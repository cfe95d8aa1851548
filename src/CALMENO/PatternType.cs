/*
 * Names four pattern kinds, eAttack through eCounter, valued zero to three.
 */
namespace CALMENO
{
	public enum PatternType
	{
		eAttack,
		eProjectile,
		eSummon,
		eCounter
	}
}
