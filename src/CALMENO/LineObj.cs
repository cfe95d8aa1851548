/*
 * Kinds of object on a line; eNone is -1, the rest start at zero.
 */
namespace CALMENO
{
	public enum LineObj
	{
		eNone = -1,
		eMonster,
		eLineItem,
		eProjectile
	}
}
