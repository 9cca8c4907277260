/*
 * Runs one persistent ad controller that owns a list of provider plugins, shows banners in a top
 * strip drawn by its own camera, and shows full-screen interstitials. CreateAdManager builds the
 * GameObject, and Awake makes it the instance before the plugin factories run, so AddPluginToList
 * can accept them. Each frame, Update drives throttled banner and interstitial requests across the
 * plugins in list order, which acts as priority, while plugin callbacks decide which banner is
 * shown. showInterstitial covers the screen with a blocking camera and mutes NGUI input, and
 * Update lifts both after a fixed delay. When GameGlobal.hasAds is false, the component tears down
 * its plugins and camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdManager : MonoBehaviour {
    /// <summary>
    /// Seconds that must pass since the stored interstitial time stamp before showInterstitial
    /// shows another. InterstitialDelayAdjust is added to it, so an adjust of -30 gives 60 seconds.
    /// </summary>
    public const int InterstitialDelay = 90;
    public const int REQUEST_TIME_OUT = 20;
    public const int MIN_REREQUEST_TIME = 10;
    public const float REENABLE_CAMERA_DELAY = 1.75f;
    public const bool TESTMODE = false;

    public Color hideAllCameraBackgroundColor = Color.black;
    static GameObject m_gameObject = null;

    bool adsEnabled = false;
    /// <summary>
    /// Time stamp string made by PBInfo.CurrentFileTimeUTC and read back by
    /// PBInfo.secondsSinceFileTimeUTC in showInterstitial.
    /// </summary>
    static string lastInterstitialTime;
    public static float InterstitialDelayAdjust = 0;

    private float initialRequestDelay;
    public static float adHeight;
    /// <summary>
    /// realtimeSinceStartup value at which the blocking camera was switched on; zero means no
    /// interstitial cover is waiting to be removed.
    /// </summary>
    public static float timeForHideCamera;
    static Camera hideAllCamera = null;
    /// <summary>
    /// NGUI event mask saved by HideCamerasForInterstitial and written back by Update, so the two
    /// must run in that order.
    /// </summary>
    private LayerMask NGUICameraMask;

    // store the time fetchBannerAd was last called
    private float fetchBannerAdLastTime = 0f;
    private float interstitialLastCheckTime = 0f;

    /// <summary>
    /// Order matters here: the first entry is asked first for banners and wins when several
    /// interstitials are ready, and a visible banner hides the ones after it.
    /// </summary>
    private List<PBAdPlugin> pbAdPlugins = new List<PBAdPlugin>();

    #region Singleton stuff

    static AdManager m_instance = null;

    public static Transform getTransform()
    {
        return m_gameObject.transform;
    }

    public static void CreateAdManager()
    {
        // A second call returns early, so only the first call creates the GameObject and sets the
        // initial interstitial time stamp.
        if (m_instance != null)
        {
            Debug.Log("AdManager exists!");
            return;
        }

        m_gameObject = new GameObject("_AdManager");
        // The layer is set before the component is added, because Awake runs inside AddComponent
        // and takes the camera culling mask from this layer.
        NGUITools.SetLayer(m_gameObject, LayerMask.NameToLayer("AdLayer"));
        m_gameObject.AddComponent<AdManager>();

        lastInterstitialTime = PBInfo.CurrentFileTimeUTC(-30);
        Debug.Log("AdManager created");
    }

    public static void AddPluginToList(PBAdPlugin plugin)
    {
        // Plugins can register only after Awake has set m_instance; an earlier call is logged and
        // that plugin is never added.
        if (m_instance == null) {
            Debug.LogError("AdManager not available yet!");
        } else {
            m_instance.pbAdPlugins.Add(plugin);
            PBInfo.Log("Added " + plugin.providerName + " to list");
        }
    }

    void Awake()
    {
        // check for an existing copy of this object
        if (m_instance) {
            Debug.Log("Already have instance - destroying " + gameObject.name);
            Destroy (gameObject);
            return;
        }

        adsEnabled = GameGlobal.hasAds;

        // With ads off, the component disables itself before becoming the instance, so m_instance
        // stays null and showInterstitial returns false.
        if (adsEnabled == false)
        {
            this.enabled = false;
            return;
        }

        // The instance is set before the plugin factories below, because each factory calls
        // AddPluginToList, which needs m_instance.
        m_instance = this;
        DontDestroyOnLoad(gameObject);

        // will add the ad plugins to list;
        AdMobPlugin.CreatePlugin(m_gameObject);
        AmazonAdPlugin.CreatePlugin(m_gameObject);

        if (pbAdPlugins.Count > 0) {
            adHeight = pbAdPlugins[0].adHeight;
        } else {
            adHeight = 50f;
        }

        // A zero height is rebuilt from screen density, rounding any fraction of at least 0.1 up:
        // at 200 dpi, 62.5 + 0.9 = 63.4 gives 63, and at 240 dpi, 75.9 gives 75.
        if (adHeight == 0) {
            if (Screen.dpi > 0) {
                adHeight = (int) (50f * Screen.dpi / 160f + 0.9f);
            } else {
                adHeight = 50f;
            }
        }

        // This camera renders only the manager's own layer, behind other cameras at depth -2 and
        // cleared to black; onOrientationChanged then limits its viewport to the top ad strip.
        m_gameObject.AddComponent<Camera>();
        camera.cullingMask = 1 << m_gameObject.layer;
        camera.backgroundColor = Color.black;
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.depth = -2;
        camera.isOrthoGraphic = true;
        camera.orthographicSize = 33f;

        // Subscribes for later orientation changes and runs the handler once now, so the strip and
        // camera rects are set from the start.
        PBInfo.onOrientationChanged += new OnOrientationChanged(onOrientationChanged);
        onOrientationChanged();
    }
    #endregion

    void Start()
    {
        if (GameGlobal.hasAds) {
            foreach (PBAdPlugin plugin in pbAdPlugins) {
                // Each plugin gets a smart-size banner positioned at the top, with both result
                // events wired to this manager, before any request is sent.
                plugin.CreateBannerView(plugin.bannerAppID, "SMART_BANNER", true);
                plugin.ReceivedAd += didRecieveAd;
                plugin.FailedToReceiveAd += didFailToRecieveAd;
            }

            // As in Update, the first banner is requested only when a plugin was added.
            if (pbAdPlugins.Count > 0) {
                pbAdPlugins[0].RequestBannerAd(false);
            }
            PBInfo.onOrientationChanged();
            // Update counts this down in scaled time and sends a second request to the first
            // plugin when it reaches zero.
            initialRequestDelay = 5;
        } else {
            if (camera != null) {
                camera.enabled = false;
                this.enabled = false;

                Destroy (camera);
            }
        }
    }

    #region Update Ads

    void Update()
    {
        if (GameGlobal.hasAds) {
            // Lifts the interstitial cover once REENABLE_CAMERA_DELAY seconds of real time have
            // passed: a cover raised at 100.0 is removed on the first frame at or after 101.75.
            // The NGUI event mask saved when the cover went up is then restored.
            if (timeForHideCamera > 0 &&
                (Time.realtimeSinceStartup - timeForHideCamera) >= REENABLE_CAMERA_DELAY &&
                hideAllCamera != null)
            {
                hideAllCamera.enabled = false;
                
                Camera mainUICamera = PBInfo.GetMainUICamera();
                if (mainUICamera != null) {
                    UICamera uiCamera = mainUICamera.GetComponent<UICamera>();
                    if (uiCamera != null) {
                        uiCamera.eventReceiverMask = m_instance.NGUICameraMask;
                        PBInfo.Log("Reseting event mask");
                    } else {
                        PBInfo.Log("Cant find UICamera");
                    }
                } else {
                    Debug.LogWarning("Cant find MainUICamera!");
                }

                // Zeroing stops this branch from running again until the next interstitial.
                timeForHideCamera = 0;
            }

            if (initialRequestDelay > 0 && pbAdPlugins.Count > 0)
            {
                initialRequestDelay -= Time.deltaTime;
                if (initialRequestDelay <= 0)
                {
                    pbAdPlugins[0].RequestBannerAd(false);
                }
            }

            foreach (PBAdPlugin plugin in pbAdPlugins) {
                if (plugin.bannerEnabled && plugin.adVisible && plugin.adLoaded) {
                    plugin.checkAdHeight();
                }
            }

            // Both fetch methods return early inside their own intervals, so they are called every
            // frame.
            fetchBannerAd();
            fetchInterstitials();
        } else {
            // Ads switched off at runtime: each plugin is disabled and the list is dropped, and
            // nulling it makes this teardown run only once.
            if (pbAdPlugins != null) {
                foreach (PBAdPlugin plugin in pbAdPlugins) {
                    plugin.disable();
                }

                pbAdPlugins.Clear();
                pbAdPlugins = null;
            }
        }
    }

    void OnApplicationPause(bool paused)
    {
        // when we display after being paused, lets try and refresh
        if (!paused && GameGlobal.hasAds)
        {
            // Zeroing these time stamps lets the throttles and retry waits in fetchBannerAd and
            // fetchInterstitials pass on the first Update after resuming.
            interstitialLastCheckTime = 0;
            fetchBannerAdLastTime = 0;

            foreach (PBAdPlugin plugin in pbAdPlugins) {
                plugin.lastTime = 0;
                plugin.lastInterstitialRequestTime = 0;
           }
        }
    }
    #endregion
    #region Plugin callbacks

    private void didRecieveAd()
    {
        PBInfo.Log("Got an ad from " + PBAdPlugin.currentAdPlugin.providerName);

        // Walks plugins in priority order. The plugin that just delivered is shown and every
        // plugin after it is hidden. If an earlier enabled plugin is already visible, the walk
        // stops and the new ad is not shown, so the higher-priority banner keeps the slot.
        for (int i = 0; i < pbAdPlugins.Count; i++) {
            PBAdPlugin plugin = pbAdPlugins [i];
            if (plugin == PBAdPlugin.currentAdPlugin && plugin.bannerEnabled) {
                PBInfo.Log("Going to try and show ad...");
                plugin.ShowBannerView();

                for (int j = i + 1; j < pbAdPlugins.Count; j++) {
                    pbAdPlugins [j].HideBannerView();
                }
                break;
            } else {
                if (plugin.adVisible && plugin.bannerEnabled) {
                    break;
                }
            }
        }
    }

    private void didFailToRecieveAd(string message)
    {
        PBInfo.Log("Failed to load ad from " + PBAdPlugin.currentAdPlugin.providerName + " =>" + message);
        // A failure triggers the next pass at once, within the one-second throttle, so a later
        // plugin in the list can be asked.
        fetchBannerAd();
    }

    private void fetchBannerAd() {
        // Runs at most once per real second.
        if ((Time.realtimeSinceStartup - fetchBannerAdLastTime) < 1f) {
            return;
        }

        fetchBannerAdLastTime = Time.realtimeSinceStartup;

        // Each pass skips a disabled plugin and rebuilds an invalid one for a later pass. A
        // visible, loaded banner ends the pass, so nothing after it is requested. A plugin whose
        // request is still pending waits REQUEST_TIME_OUT seconds: requested at 100, it is asked
        // again no sooner than 120.
        for (int i = 0; i < pbAdPlugins.Count; i++) {
            PBAdPlugin plugin = pbAdPlugins [i];

            if (!plugin.bannerEnabled) continue;

            if (plugin.bannerInvalid) {
                plugin.RecreateBannerView();
                continue;
            }

            // has ad loaded and visible: stop!
            if (plugin.adVisible && plugin.adLoaded) {
                break;
            }

            // last time a request failed: wait a while to try again.
            if (plugin.lastBannerRequestFailed && (Time.realtimeSinceStartup - plugin.lastTime) < AdManager.MIN_REREQUEST_TIME) {
                continue;
            }

            // ok to request - don't crap out if requested ad and request timed out
            if (plugin.didRequestAd && (Time.realtimeSinceStartup - plugin.lastTime) < AdManager.REQUEST_TIME_OUT) {
                continue;
            }

            // finally, request another ad!
            PBInfo.Log("Requesting ad from " + plugin.providerName);
            plugin.RequestBannerAd(false);
        }
    }

    private void fetchInterstitials()
    {
        // Runs at most once every five real seconds.
        if ((Time.realtimeSinceStartup - interstitialLastCheckTime) < 5f) {
            return;
        }

        interstitialLastCheckTime = Time.realtimeSinceStartup;
        int count = 0;
        // Counts ready interstitials and stops once two plugins, or every plugin, are ready. The
        // first plugin that is not ready and has never requested, or whose last request is more
        // than 30 seconds old, is asked. The method then returns, so at most one request goes out
        // per pass.
        foreach (PBAdPlugin plugin in pbAdPlugins) {
            if (plugin.isInterstitialReady()) {
                    count++;

                if (count >= pbAdPlugins.Count || count >= 2) {
                        break;
                    }
            } else {
                if (!plugin.didRequestInterstitial || Time.realtimeSinceStartup - plugin.lastInterstitialRequestTime > 30f) {
                    PBInfo.Log("Request an interstitial");
                    plugin.RequestInterstitialAd(false, plugin.interstitialAppID);
                    return; // only ask for one per call
                }
            }
        }
    }

    #endregion
    #region Interstitial Camera Stuff

    public static void resetInterstitialTime() {
        lastInterstitialTime = "0";
    }

    #region Handling Interstitial Display

    public static void HideCamerasForInterstitial()
    {   // utility method to disable all cameras but our little enabler
        // The blocking camera is built once and kept across scenes. With culling mask 0, it draws
        // nothing but its solid clear colour over the whole screen.
        if (hideAllCamera == null)
        {
            GameObject go = new GameObject();
            go.transform.parent = m_instance.transform;
            hideAllCamera = go.AddComponent<Camera>();
            hideAllCamera.backgroundColor = m_instance.hideAllCameraBackgroundColor;
            hideAllCamera.clearFlags = CameraClearFlags.SolidColor;
            hideAllCamera.cullingMask = 0;
            DontDestroyOnLoad(go);
        }
        hideAllCamera.rect = new Rect(0f, 0f, 1f, 1f);

        // Depth is set 5 above the highest other camera, so it draws last and covers them: cameras
        // at -2 and 10 give 15.
        float highestDepth = -255;

        foreach (Camera camera in Camera.allCameras)
        {
            if (camera == hideAllCamera) continue;

            if (camera.depth > highestDepth)
                highestDepth = camera.depth;
        }

        hideAllCamera.depth = highestDepth + 5;

        if (PBInfo.MainUICamera == null)
            PBInfo.GetMainUICamera();

        // The current event mask is saved on the instance and set to 0, so NGUI receives no input
        // while the interstitial is up; Update puts it back.
        if (PBInfo.GetMainUICamera() != null)
        {
            UICamera mainUICameraComp = PBInfo.MainUICamera.GetComponent<UICamera>();
            if (mainUICameraComp != null)
            {
                m_instance.NGUICameraMask = mainUICameraComp.eventReceiverMask;
                mainUICameraComp.eventReceiverMask = 0;
                PBInfo.Log("Storing UIC mask");
            }
            else
                PBInfo.Log("No main UI camera found!");
        }
        else
        {
            Debug.Log("Main UI Camera is null!");
        }
        
        hideAllCamera.enabled = true;
        // Recording the time starts the REENABLE_CAMERA_DELAY countdown that Update checks.
        timeForHideCamera = Time.realtimeSinceStartup;
    }

    public static bool showInterstitial()
    {   // returns true if we were able to show an interstitial
        if (m_instance != null && GameGlobal.hasAds)
        {
            // With InterstitialDelayAdjust at 0, an interstitial needs more than 90 seconds since
            // the stored time stamp.
            float delay = InterstitialDelay + InterstitialDelayAdjust;
            if (PBInfo.secondsSinceFileTimeUTC(lastInterstitialTime) > delay)
            {
                if (m_instance.pbAdPlugins.Count > 0)
                {
                    // The first ready plugin in list order is shown. The time stamp is renewed and
                    // the plugin's request flag is cleared, so fetchInterstitials requests a
                    // replacement on a later pass.
                    for (int i = 0; i < m_instance.pbAdPlugins.Count; i++) {
                        PBAdPlugin plugin = m_instance.pbAdPlugins[i];
                        if (plugin.isInterstitialReady()) {
                            PBInfo.Log("Showing interstitial from " + plugin.providerName);
                            HideCamerasForInterstitial();
                            plugin.showInterstitial (false);
                            lastInterstitialTime = PBInfo.CurrentFileTimeUTC(0);
                            plugin.didRequestInterstitial = false;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    #endregion
    #endregion

    #region Orientation changed

    void onOrientationChanged()
    {
        // Read once, because it decides both the height reset and the plugin invalidation below.
        bool orientationChanged = PBInfo.DidOrientationChange();

        if (GameGlobal.hasAds)
        {
            float visibleAdHeight = 1.0f;
            // After a rotation the strip is 50 in landscape and 90 in portrait, scaled by dpi/160.
            // The next banner fetch is pushed back by at least one second.
            if (orientationChanged)
            {
                if (PBInfo.isLandscaped)
                {
                    adHeight = 50f;
                }
                else
                {
                    adHeight = 90f;
                }

                if (Screen.dpi != 0)
                {
                    adHeight *= Screen.dpi / 160f;
                }
                
                fetchBannerAdLastTime = Time.realtimeSinceStartup;
            }
            // The ad camera is fitted to a top band of that height as a fraction of the screen: 90
            // at 320 dpi gives 180, which on a 1920-pixel screen is 0.09375, so the rect starts at
            // y 0.90625.
            visibleAdHeight = adHeight / Screen.height;

            Rect rt = camera.rect;
            rt.height = visibleAdHeight;
            rt.y = 1.0f - visibleAdHeight;

            camera.rect = rt;

            Camera[] cams = FindObjectsOfType(typeof(Camera)) as Camera[];
            foreach (Camera refCamera in cams)
            {
                PBInfo.adjustCameraForAdSpace(refCamera, true, LayerMask.NameToLayer("AdLayer"));
            }

            // android needs this so the signal works :s
            if (pbAdPlugins.Count > 0 && orientationChanged) {
                foreach (PBAdPlugin plugin in pbAdPlugins) {
                    plugin.HideBannerView();
                    plugin.adHeight = (int)AdManager.adHeight;
                    plugin.bannerInvalid = true;
                }
            }
        } else {
            // adsEnabled guards this teardown so it runs only once: plugins are disabled and
            // dropped, the ad camera is destroyed, every camera is restored to full height and the
            // handler is unsubscribed.
            if (adsEnabled) {

                camera.enabled = false;
                this.enabled = false;
                adsEnabled = false;

                if (pbAdPlugins != null) {
                    foreach (PBAdPlugin plugin in pbAdPlugins) {
                        plugin.disable();
                    }

                    pbAdPlugins.Clear();
                    pbAdPlugins = null;
                }

                Destroy (camera);

                Camera[] cams = FindObjectsOfType(typeof(Camera)) as Camera[];
                foreach (Camera refCamera in cams)
                {
                    Rect rt = refCamera.rect;
                    rt.y = 0;
                    rt.height = 1;
                    refCamera.rect = rt;
                }

                PBInfo.onOrientationChanged -= new OnOrientationChanged(onOrientationChanged);
            }
        }
    }

    #endregion
}
