// Stand-in for the Vungle ads plugin: an ad is always available.
using System;

public class AdFinishedEventArgs
{
	public double TimeWatched { get; set; }
	public double TotalDuration { get; set; }
	public bool WasCallToActionClicked { get; set; }
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	public static event Action onAdStartedEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action<bool> adPlayableEvent;
	public static event Action<string> onLogEvent;

	public static void init(string androidAppId, string iosAppId, string windowsAppId) { }

	public static bool isAdvertAvailable() { return true; }
}
