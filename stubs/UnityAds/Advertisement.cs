// Stands in for Unity Ads (UnityEngine.Advertisements): always ready, and every ad finishes at once without showing anything.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized
		{
			get { return true; }
		}

		public static bool IsReady()
		{
			return true;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("[Ads] " + placementId);
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Finished);
		}
	}
}
