/*
 * Drives a banner and interstitial ad provider on Android by calling static methods of the Java
 * class named in pluginName through AndroidJavaClass, and does nothing on other platforms.
 * CreatePlugin builds the host object and registers it with AdManager. Awake names that object and
 * passes the name to the native side, whose reports arrive through the public On* methods and are
 * forwarded to the PBAdPlugin events. The inherited flags bannerEnabled, bannerInvalid, adVisible
 * and lastTime gate most native calls. Update requests a new banner whenever refreshRate seconds
 * pass after lastTime.
 */
using UnityEngine;

public class AmazonAdPlugin : PBAdPlugin
{
    public const string pluginName = "com.valranix.unity.AmazonAdPlugin";

    public AmazonAdPlugin()
    {
    }

    /// <summary>
    /// Awake runs inside AddComponent, so the object is already named and the callback name already
    /// sent before the provider name and app IDs are filled in. The banner and the interstitial use
    /// the same app ID.
    /// </summary>
    public static void CreatePlugin(GameObject adManagerObject)
    {
        GameObject go = new GameObject();
        AmazonAdPlugin plugin = go.AddComponent<AmazonAdPlugin>();
        // Without a manager object the plugin object stays at the scene root.
        if (adManagerObject != null)
        {
            go.transform.parent = adManagerObject.transform;
        }
        plugin.providerName = "PB_AmazonAds";
        plugin.bannerAppID = PBProjectProperties.AmazonAppID;
        plugin.interstitialAppID = PBProjectProperties.AmazonAppID;
        AdManager.AddPluginToList(plugin);
    }

    private void Awake()
    {
        PBInfo.Log("Awake called on AmazonAdPlugin");
        // The object becomes "_AmazonAdPlugin", and that same name is sent as the callback
        // handler, so native reports are addressed to this object.
        base.gameObject.name = "_" + base.GetType();
        this.SetCallbackHandlerName(base.gameObject.name);
        DontDestroyOnLoad(this);
        base.lastTime = Time.realtimeSinceStartup;
        // Gives a 60 second refresh: Update requests a new banner once more than 60 seconds have
        // passed since lastTime.
        base.refreshRate = 60f;
    }

    public override void CreateBannerView(string publisherId, string adSize, bool positionAtTop)
    {
        // Cleared first so that on any non-Android platform the banner stays disabled and later
        // banner calls do nothing.
        base.bannerEnabled = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            // The current Unity activity is handed to both the native createBannerView call and
            // the createInterstitialAd call below.
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
            pluginClass.CallStatic("createBannerView", new object[] { activity, publisherId, positionAtTop });
            // The new view starts out valid and not visible, and resetting lastTime restarts the
            // refresh countdown from now.
            base.bannerEnabled = true;
            base.adVisible = false;
            base.bannerInvalid = false;
            base.lastTime = Time.realtimeSinceStartup;
            pluginClass.CallStatic("createInterstitialAd", new object[] { activity });
        }
    }

    public override bool didShowInterstitial()
    {
        // Short-circuit order keeps the JNI lookup off other platforms and off disabled
        // interstitials; the answer comes from the Java static field DidShowInterstitial.
        return ((((Application.platform == RuntimePlatform.Android) && base.interstitialEnabled) && new AndroidJavaClass(pluginName).GetStatic<bool>("DidShowInterstitial")));
    }

    public override int GetAdHeight()
    {
        // The fallback of 90 is returned off Android, when the banner is invalid, or when the
        // native string does not have the expected shape.
        int adHeight = 90;
        if ((Application.platform == RuntimePlatform.Android) && !base.bannerInvalid)
        {
            AndroidJavaClass pluginClass = new AndroidJavaClass(pluginName);
            string adSize = pluginClass.CallStatic<string>("getAdSize", new object[0]);
            Vector2 size = Vector2.zero;
            // Expects "SIZE: w,h", and the length check needs at least four characters after the
            // six-character prefix. Example: "SIZE: 320,50" becomes "320,50", splits into two
            // parts and returns 50; "SIZE: 320x50" splits into one part and keeps 90.
            if (adSize.StartsWith("SIZE: ") && (adSize.Length > 9))
            {
                adSize = adSize.Substring(6);
                string[] dimensions = adSize.Split(new char[] { ',' });
                if (dimensions.Length == 2)
                {
                    try
                    {
                        size.x = int.Parse(dimensions[0]);
                        size.y = int.Parse(dimensions[1]);
                    }
                    catch
                    {
                        Debug.Log("Error with conversion:" + adSize);
                    }
                    PBInfo.Log("Reported AdSize = " + adSize);
                    PBInfo.Log("AdSize: " + size);
                    // If parsing failed, size.y stays zero and the height returned is 0, not the
                    // fallback.
                    adHeight = (int) size.y;
                }
            }
        }
        return adHeight;
    }

    public override bool isInterstitialReady()
    {
        return ((((Application.platform == RuntimePlatform.Android) && base.interstitialEnabled) && new AndroidJavaClass(pluginName).CallStatic<bool>("isInterstitialReady", new object[0])));
    }

    public void OnDismissScreen(string unusedMessage)
    {
        base.onDismissedOverlay();
    }

    public void OnFailedToReceiveAd(string message)
    {
        // Reports that arrive after the banner was disabled, for example by disable, are dropped.
        if (!base.bannerEnabled)
        {
            return;
        }
        PBInfo.Log("Got failed to recieve ad - AMZN: " + message);
        // Clears the pending request and hides the view before the base class records the failure
        // and raises FailedToReceiveAd.
        base.didRequestAd = false;
        base.adLoaded = false;
        this.HideBannerView();
        base.onFailedToReceiveAd(message);
    }

    public void OnLeaveApplication(string unusedMessage)
    {
        base.onLeavingApplication();
    }

    public void OnPresentScreen(string unusedMessage)
    {
        base.onShowingOverlay();
    }

    public void OnReceiveAd(string unusedMessage)
    {
        if (!base.bannerEnabled)
        {
            return;
        }
        base.didRequestAd = false;
        // Zeroing adHeight lets checkAdHeight, which only runs when adLoaded is true and adHeight
        // is 0, query the size of the new banner.
        base.adHeight = 0;
        base.adLoaded = true;
        base.onRecieveAd();
    }

    public override void RecreateBannerView()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Resets the same state as CreateBannerView, but passes no activity and creates no
            // interstitial.
            new AndroidJavaClass(pluginName).CallStatic("reCreateBannerView", new object[0]);
            base.bannerEnabled = true;
            base.adVisible = false;
            base.bannerInvalid = false;
            base.lastTime = Time.realtimeSinceStartup;
        }
    }

    public override void RequestBannerAd(bool isTesting, string extras = null)
    {
        if (((Application.platform == RuntimePlatform.Android) && base.bannerEnabled) && !base.bannerInvalid)
        {
            // These flags are set before the orientation check, so a landscape call also restarts
            // the refresh timer; Update then retries after another refreshRate seconds instead of
            // on every frame.
            base.didRequestAd = true;
            base.lastTime = Time.realtimeSinceStartup;
            base.lastBannerRequestFailed = false;
            base.adLoaded = false;
            // Banners are not requested in landscape; the view is hidden instead.
            if ((Screen.orientation == ScreenOrientation.LandscapeLeft) || (Screen.orientation == ScreenOrientation.LandscapeRight))
            {
                this.HideBannerView();
            }
            else
            {
                new AndroidJavaClass(pluginName).CallStatic("requestBannerAd", new object[] { isTesting });
            }
        }
    }

    public override void RequestInterstitialAd(bool isTesting, string AdID)
    {
        // No native request is made here. The interstitial was created in CreateBannerView, and
        // this only enables interstitial calls and queries readiness, ignoring the result.
        base.interstitialEnabled = true;
        this.isInterstitialReady();
        base.didRequestInterstitial = true;
        base.lastInterstitialRequestTime = Time.realtimeSinceStartup;
    }

    public override void SetCallbackHandlerName(string callbackHandlerName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            new AndroidJavaClass(pluginName).CallStatic("setCallbackHandlerName", new object[] { callbackHandlerName });
        }
    }

    public override void SetTestDeviceIDs(string[] deviceIDs)
    {
    }

    public override bool showInterstitial(bool isTesting)
    {
        // True means only that the native show call was made; whether an ad appeared is read later
        // through didShowInterstitial.
        if (((Application.platform != RuntimePlatform.Android) || !base.interstitialEnabled))
        {
            return false;
        }
        new AndroidJavaClass(pluginName).CallStatic("showInterstitialAd", new object[0]);
        return true;
    }

    public override void ShowBannerView()
    {
        if (base.bannerEnabled && (Application.platform == RuntimePlatform.Android))
        {
            if (!base.adVisible)
            {
                // In landscape the banner is hidden, and an invalid banner is skipped, yet both
                // paths restart the refresh timer.
                if ((Screen.orientation == ScreenOrientation.LandscapeLeft) || (Screen.orientation == ScreenOrientation.LandscapeRight))
                {
                    this.HideBannerView();
                }
                else if (!base.bannerInvalid)
                {
                    new AndroidJavaClass(pluginName).CallStatic("showBannerView", new object[0]);
                    PBInfo.Log("Trying to show AMZN ad");
                    base.adVisible = true;
                }
                base.lastTime = Time.realtimeSinceStartup;
            }
            else
            {
                PBInfo.Log("AmazonAd already visible");
            }
        }
    }

    public override void HideBannerView()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // This is not gated on bannerEnabled, so it also works during disable. Clearing
            // adVisible lets the next ShowBannerView show the view again.
            new AndroidJavaClass(pluginName).CallStatic("hideBannerView", new object[0]);
            base.adVisible = false;
            PBInfo.Log("AmazonAd view hidden");
        }
    }

    private void Update()
    {
        // A refreshRate of 0 turns off auto-refresh. Example: lastTime 100 and refreshRate 60
        // trigger a request on the first frame after 160 seconds of real time.
        if (((base.bannerEnabled && !base.bannerInvalid) && (base.refreshRate != 0f)) && ((Time.realtimeSinceStartup - base.lastTime) > base.refreshRate))
        {
            this.RequestBannerAd(false, null);
        }
    }
}
