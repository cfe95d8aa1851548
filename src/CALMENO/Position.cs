/*
 * Three positions, eLeft to eRight; distinct from the global Position enum.
 */
namespace CALMENO
{
	public enum Position
	{
		eLeft,
		eCenter,
		eRight
	}
}
