// Stand-in for the Amazon ad network's Java plugin: a network that always fills, with no network.
// Each answer follows from what the game asked before.
using System;
using com.unity3d.player;
using UnityEngine;

namespace com.valranix.unity
{
	public static class AmazonAdPlugin
	{
		static string s_handler = "";
		static bool s_interstitialLoaded;

		public static bool DidShowInterstitial;

		public static void setCallbackHandlerName(string name) { s_handler = name; }

		public static void createBannerView(AndroidJavaObject activity, string appId, bool positionAtTop) { }

		public static void reCreateBannerView() { }

		public static void requestBannerAd(bool isTesting) { UnityPlayer.UnitySendMessage(s_handler, "OnReceiveAd", ""); }

		public static void showBannerView() { Console.WriteLine("ad banner shown Amazon"); }

		public static void hideBannerView() { Console.WriteLine("ad banner hidden Amazon"); }

		public static string getAdSize() { return "SIZE: 320,50"; }

		public static void createInterstitialAd(AndroidJavaObject activity) { s_interstitialLoaded = true; }

		public static bool isInterstitialReady() { return s_interstitialLoaded; }

		/// <summary>Shows the loaded interstitial and loads the next one.</summary>
		public static void showInterstitialAd()
		{
			if (!s_interstitialLoaded) return;
			Console.WriteLine("ad interstitial shown Amazon");
			DidShowInterstitial = true;
		}
	}
}
