/*
 * Names four ways to combine values: add, overwrite, max and min.
 */
namespace CALMENO
{
	public enum Operation
	{
		eAdd,
		eOverwrite,
		eMax,
		eMin
	}
}
