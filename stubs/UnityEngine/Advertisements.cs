// Stand-in for the Unity Ads service (UnityEngine.Advertisements): an ad is always ready.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool IsReady(string placementId) { return true; }
	}
}
