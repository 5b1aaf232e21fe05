// Stands in for the Android Native plug-in's utility calls and settings: the settings page and the preloader are only printed.
using UnityEngine;

public enum AN_SettingsPage
{
	APPLICATION_DETAILS_SETTINGS,
}

public class AndroidNativeUtility
{
	public static void OpenSettingsPage(AN_SettingsPage page)
	{
		Debug.Log("[Settings] " + page);
	}

	public static void ShowPreloader(string title, string message)
	{
		Debug.Log("[Preloader] " + message);
	}

	public static void HidePreloader()
	{
	}
}

public class AndroidNativeSettings
{
	public static AndroidNativeSettings Instance = new AndroidNativeSettings();

	public string base64EncodedPublicKey = string.Empty;
}
