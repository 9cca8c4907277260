// Stand-in for Unity's Android player class on the Java side: the current activity, and the
// UnitySendMessage call through which the Java plugins answer the game.
using UnityEngine;

namespace com.unity3d.player
{
	public static class UnityPlayer
	{
		public static AndroidJavaObject currentActivity = new AndroidJavaObject(typeof(UnityPlayer));

		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			Engine.SendMessageNextFrame(objectName, methodName, message);
		}
	}
}
