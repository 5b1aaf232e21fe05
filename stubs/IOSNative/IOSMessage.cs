// Stands in for the iOS Native plug-in's message popup: with no screen, it is printed and stays open until the host calls IOSMessage.Answer.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IOSMessage
{
	public static List<IOSMessage> Open = new List<IOSMessage>();

	public event Action OnComplete = delegate {};

	public static IOSMessage Create(string title, string message)
	{
		IOSMessage popup = new IOSMessage();
		Open.Add(popup);
		Debug.Log("[Dialog] " + title + ": " + message + " [Ok]");
		return popup;
	}

	/// <summary>
	/// Presses Ok on the message on top; false when none is open.
	/// </summary>
	public static bool Answer()
	{
		if (Open.Count == 0)
			return false;

		IOSMessage popup = Open[Open.Count - 1];
		Open.RemoveAt(Open.Count - 1);
		popup.OnComplete();
		return true;
	}
}
