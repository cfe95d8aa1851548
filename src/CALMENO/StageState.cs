/*
 * Orders stage states from eLoading at zero through eProcess at eight.
 */
namespace CALMENO
{
	public enum StageState
	{
		eLoading,
		eWait,
		eFadeIn,
		eShowNum,
		eShowLine,
		eShowName,
		eFadeOut,
		eShowWait,
		eProcess
	}
}
