// Stand-in for the AdColony ads plugin: a rewarded (V4VC) video is always available, and ShowV4VC
// completes at once, raising OnV4VCResult(true, "", 1).
using UnityEngine;

public static class AdColony
{
	public delegate void V4VCResultDelegate(bool success, string name, int amount);
	public static event V4VCResultDelegate OnV4VCResult;

	public static void Configure(string appVersion, string appId, params string[] zoneIds) { }

	public static bool IsV4VCAvailable(string zoneId) { return true; }

	public static bool ShowV4VC(bool popup, string zoneId)
	{
		Debug.Log("[AdColony] video " + zoneId + " watched");
		OnV4VCResult?.Invoke(true, "", 1);
		return true;
	}
}
