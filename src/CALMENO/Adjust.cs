/*
 * Declares timing grades, valued zero for eMiss up to four for ePerfect.
 */
namespace CALMENO
{
	public enum Adjust
	{
		eMiss,
		eBad,
		eGood,
		eGreat,
		ePerfect
	}
}
