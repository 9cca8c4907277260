// Stand-in for the AdMob network's Java plugin: a network that always fills, with no network.
// Each answer follows from what the game asked before.
using System;
using com.unity3d.player;
using UnityEngine;

namespace com.google.unity
{
	public static class GPAdMobPluginPB
	{
		static string s_handler = "";
		static bool s_interstitialLoaded;

		public static bool DidShowInterstitial;

		public static int AdHeight { get { return (int)(50 * Screen.dpi / 160f); } }

		public static void setCallbackHandlerName(string name) { s_handler = name; }

		public static void createBannerView(AndroidJavaObject activity, string publisherId, string adSize, bool positionAtTop) { }

		public static void requestBannerAd(bool isTesting, string extras) { UnityPlayer.UnitySendMessage(s_handler, "OnReceiveAd", ""); }

		public static void showBannerView() { Console.WriteLine("ad banner shown AdMob"); }

		public static void hideBannerView() { Console.WriteLine("ad banner hidden AdMob"); }

		public static void requestInterstitialView(bool isTesting, string id) { s_interstitialLoaded = true; }

		public static bool interstitialReady() { return s_interstitialLoaded; }

		public static void showInterstitial(bool isTesting)
		{
			if (!s_interstitialLoaded) return;
			Console.WriteLine("ad interstitial shown AdMob");
			DidShowInterstitial = true;
			s_interstitialLoaded = false;
		}

		public static void setTestDeviceIDs(string[] ids) { }
	}
}
