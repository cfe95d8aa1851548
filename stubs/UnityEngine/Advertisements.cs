// Stand-in for the Unity Ads service (UnityEngine.Advertisements): an ad is always ready, and a shown
// ad completes at once and reports ShowResult.Finished to the options' callback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady() { return true; }
		public static bool IsReady(string placementId) { return true; }
		public static void Show() { Show(null, null); }
		public static void Show(string placementId) { Show(placementId, null); }
		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("[Unity Ads] video " + placementId + " watched");
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
