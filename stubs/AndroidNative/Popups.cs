// Stands in for the Android Native plug-in's popups: with no screen, a popup is printed and stays open until the host answers it through BaseAndroidPopup.Answer.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult
{
	OK,
	NO,
}

public enum AndroidDialogTheme
{
	ThemeHoloLight,
}

public abstract class BaseAndroidPopup
{
	public static List<BaseAndroidPopup> Open = new List<BaseAndroidPopup>();

	public string title;
	public string message;
	public Action<AndroidDialogResult> ActionComplete = delegate {};

	protected void Show(string buttons)
	{
		Open.Add(this);
		Debug.Log("[Dialog] " + title + ": " + message + " [" + buttons + "]");
	}

	/// <summary>
	/// Answers the popup on top, as the player pressing a button; false when none is open.
	/// </summary>
	public static bool Answer(AndroidDialogResult result)
	{
		if (Open.Count == 0)
			return false;

		BaseAndroidPopup popup = Open[Open.Count - 1];
		Open.RemoveAt(Open.Count - 1);
		popup.OnDismissed(result);
		return true;
	}

	protected virtual void OnDismissed(AndroidDialogResult result)
	{
		ActionComplete(result);
	}
}

public class AndroidMessage : BaseAndroidPopup
{
	public event Action OnComplete = delegate {};

	public static AndroidMessage Create(string title, string message, string ok, AndroidDialogTheme theme = AndroidDialogTheme.ThemeHoloLight)
	{
		AndroidMessage popup = new AndroidMessage();
		popup.title = title;
		popup.message = message;
		popup.Show(ok);
		return popup;
	}

	public static AndroidMessage Create(string title, string message, AndroidDialogTheme theme)
	{
		return Create(title, message, "Ok", theme);
	}

	protected override void OnDismissed(AndroidDialogResult result)
	{
		base.OnDismissed(result);
		OnComplete();
	}
}

public class AndroidDialog : BaseAndroidPopup
{
	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		AndroidDialog popup = new AndroidDialog();
		popup.title = title;
		popup.message = message;
		popup.Show(yes + " / " + no);
		return popup;
	}
}
