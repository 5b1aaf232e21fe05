// Stands in for the AdColony SDK: a video is always available and finishes at once without showing anything.
using System;

public class AdColony
{
	public static Action OnVideoStarted;
	public static Action<bool> OnVideoFinished;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return true;
	}

	public static void ShowVideoAd(string zoneId)
	{
		if (OnVideoStarted != null)
			OnVideoStarted();
		if (OnVideoFinished != null)
			OnVideoFinished(true);
	}
}
