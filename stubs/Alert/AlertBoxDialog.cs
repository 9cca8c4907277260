// Stand-in for the device's native alert dialog: it prints the alert it is asked to show.
using System;
using UnityEngine;

public static class AlertBoxDialog
{
	public static void ShowAlertBox(GameObject listener, string title, string message, string button, string otherButton)
	{
		Console.WriteLine("alert \"" + title + "\" \"" + message.Replace("\n", "\\n") + "\" [" + button + "]");
	}
}
