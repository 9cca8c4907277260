/*
 * Bridges the PBAdPlugin interface to an Android Java plugin, calling its static methods through
 * AndroidJavaClass; on other platforms most calls return early or give defaults. The state it
 * keeps, such as didRequestAd, lastTime, adLoaded, adVisible and bannerInvalid, is what AdManager
 * reads to decide when to request, show or rebuild banners. Java reports results as Unity messages
 * sent to the GameObject named after this type. These land in OnReceiveAd and the other public On
 * methods, which pass them to the base class handlers.
 */
using UnityEngine;

// an implementation of the PBAdPlugin - in this case for AdMob.
public class AdMobPlugin : PBAdPlugin
{
	private const string pluginName = "com.google.unity.GPAdMobPluginPB";

	/// <summary>
	/// Builds the plugin on its own GameObject under the manager, fills its IDs from project
	/// properties and registers it, so AdManager must already be the instance. At 320 dpi the
	/// height is 50 * 320 / 160 + 0.9 = 100.9, cast to 100; with dpi 0 it stays 50.
	/// </summary>
	public static void CreatePlugin(GameObject adManagerObject) {
		GameObject go = new GameObject();
		
		AdMobPlugin admob = go.AddComponent<AdMobPlugin>();
		
		if (adManagerObject != null) {
			go.transform.parent = adManagerObject.transform;
		}

		admob.providerName = "PB_AdMob";
		admob.bannerAppID = PBProjectProperties.AdMobBannerID;
		admob.interstitialAppID = PBProjectProperties.AdMobInterstitialID;
		if (Screen.dpi == 0) {
			admob.adHeight = 50;
		} else {
			admob.adHeight = (int) (50f * Screen.dpi / 160f + 0.9f);
		}

		AdManager.AddPluginToList(admob);
	}

	void Awake() {
        // for unity messages
        gameObject.name = GetType().ToString();
        callbackname = gameObject.name;
        SetCallbackHandlerName(gameObject.name);

        DontDestroyOnLoad(this);
		
		didRequestAd = false;
		lastTime = Time.realtimeSinceStartup;
	}

	#region overriding

    public override void CreateBannerView(string publisherId, string adSize, bool positionAtTop)
	{
		// Size and position are stored so RecreateBannerView can rebuild the same banner later.
		bannerAdSize = adSize;
        bannerAdPosition = positionAtTop;

		if (Application.platform == RuntimePlatform.Android)
        {
			// NOTE: currently ignoring adSize - Admob only supports SMART_BANNER (ignore even if different)
			adSize = "SMART_BANNER";
			
			// Ensure this gets set in scene handler awake as well.
			SetCallbackHandlerName(callbackname);
			
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
			pluginClass.CallStatic("createBannerView", activity, publisherId, adSize, positionAtTop);
            // Creating the banner clears bannerInvalid, which RequestBannerAd and ShowBannerView
            // check before calling Java.
            bannerEnabled = true;
            bannerInvalid = false;
			lastTime = Time.realtimeSinceStartup;
		}
		
		// Each creation starts hidden, on any platform.
		adVisible = false;
	}

    public override void RecreateBannerView()
    {
        Debug.Log("Recreating the banner view!");
        CreateBannerView(bannerAppID, bannerAdSize, bannerAdPosition);
    }

    public override void SetTestDeviceIDs(string[] deviceIDs)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
            pluginClass.CallStatic("setTestDeviceIDs", deviceIDs);
        }
    }

    public override int GetAdHeight()
    {
        int adHeight = 50;
        // Returns 50 off Android or while the banner is invalid; otherwise it returns the height
        // the Java side reports.
        if (Application.platform != RuntimePlatform.Android || bannerInvalid) {
            return adHeight;
        }

        AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);

        adHeight = pluginClass.GetStatic<int>("AdHeight");

        return adHeight;
    }

	public override void RequestBannerAd(bool isTesting, string extras = null)
	{
        if (Application.platform != RuntimePlatform.Android || bannerInvalid) return;

        // These flags feed AdManager.fetchBannerAd: didRequestAd together with lastTime holds back
        // another request until REQUEST_TIME_OUT passes, and clearing lastBannerRequestFailed
        // drops any retry wait.
        didRequestAd = true;
        lastTime = Time.realtimeSinceStartup;
        lastBannerRequestFailed = false;
        adLoaded = false;

        bannerEnabled = true;

		AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
		pluginClass.CallStatic("requestBannerAd", isTesting, extras);

		PBInfo.Log("Ad Requested: " + lastTime);
	}

    public override void SetCallbackHandlerName(string callbackHandlerName)
	{
        if (Application.platform == RuntimePlatform.Android)
        {
			AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
			pluginClass.CallStatic("setCallbackHandlerName", callbackHandlerName);
		}
	}
	
    public override void HideBannerView()
	{
		if (Application.platform != RuntimePlatform.Android) return;

        // Skips the Java call when the banner is already hidden, so repeated hides from the
        // manager cost no bridge call.
        if (adVisible == false) {
            PBInfo.Log("Ad already hidden, no need to hide again");
            return;
        }

		AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
		pluginClass.CallStatic("hideBannerView");
	
		adVisible = false;
		
		PBInfo.Log("AdMob view hidden");
	}

    public override void ShowBannerView()
	{
        if (Application.platform != RuntimePlatform.Android || bannerInvalid) return;

		AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
		pluginClass.CallStatic("showBannerView");

		adVisible = true;
		
		PBInfo.Log("AdMob view displayed");
	}
	#endregion

	#region Calls from GPAdMobPluginPB
	public void OnReceiveAd(string unusedMessage)
    {
        // Clearing didRequestAd ends the request timeout in fetchBannerAd, and adLoaded lets a
        // visible banner stop further requests down the list.
        didRequestAd = false;
        adLoaded = true;
        adHeight = 0;
        onRecieveAd();
	}

	public void OnFailedToReceiveAd(string message)
	{
        didRequestAd = false;
        adLoaded = false;

        // The banner is hidden before the base handler runs. With didRequestAd cleared, the next
        // fetchBannerAd pass does not wait out the timeout for this plugin.
        HideBannerView();
        
        onFailedToReceiveAd(message);
    }

	public void OnPresentScreen(string unusedMessage) { onShowingOverlay(); }

	public void OnDismissScreen(string unusedMessage) { onDismissedOverlay(); }

	public void OnLeaveApplication(string unusedMessage) { onLeavingApplication(); }
	#endregion

	#region interstitials
    public override void RequestInterstitialAd(bool isTesting, string AdMobID)
	{
        if (Application.platform != RuntimePlatform.Android) return;

        // Setting interstitialEnabled is what lets isInterstitialReady and showInterstitial reach
        // Java. The request time starts the 30-second retry window in
        // AdManager.fetchInterstitials.
        interstitialEnabled = true;

		AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
		pluginClass.CallStatic("requestInterstitialView", isTesting, AdMobID);

		didRequestInterstitial = true;
		lastInterstitialRequestTime = Time.realtimeSinceStartup;
	}

    public override bool isInterstitialReady()
	{
        if (Application.platform != RuntimePlatform.Android || !interstitialEnabled) {
            return false;
        }

		AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
		return pluginClass.CallStatic<bool>("interstitialReady");
	}

    public override bool showInterstitial(bool isTesting)
	{
        if (Application.platform != RuntimePlatform.Android || !interstitialEnabled) {
            return false;
        }

		AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
		pluginClass.CallStatic("showInterstitial", isTesting);
		
		// Normally we'd just be waiting for the callback to update didShow,
		// but in this case Java calls us before the view even appeared to notify that it will appear 
		// (normal behavior), so we will just use didShowInterstitial which is read-only.
		return true;
	}

    public override bool didShowInterstitial()
	{
        if (Application.platform != RuntimePlatform.Android) {
            return false;
        }

		AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
		// Reads a static flag from the Java class instead of waiting for a callback.
		return pluginClass.GetStatic<bool>("DidShowInterstitial");
	}
	
	#endregion
}
