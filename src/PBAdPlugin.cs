/*
 * Base class for ad providers. It holds the banner and interstitial state that subclasses and
 * other code read and write as public fields, declares the provider operations, and turns native
 * reports into C# events. Each on* method stores itself in currentAdPlugin before raising its
 * event, so listeners can read which provider reported last. The events start with empty handlers
 * and are only set to null by disable, which is why each raise checks for null.
 */
using System;
using UnityEngine;

public abstract class PBAdPlugin : MonoBehaviour
{
    public static PBAdPlugin currentAdPlugin;
    public string providerName;
    public string bannerAppID;
    public string interstitialAppID;
    public string bannerAdSize;
    public bool bannerAdPosition;
    public int adHeight;
    public bool adLoaded;
    public bool adVisible;
    public bool bannerEnabled;
    public bool interstitialEnabled;
    public bool lastBannerRequestFailed;
    public float lastTime;
    public bool didRequestAd;
    public float refreshRate;
    public float lastInterstitialRequestTime;
    public bool didRequestInterstitial;
    public bool bannerInvalid;
    protected string callbackname;
    protected int actualHeight;
    public event Action DismissedOverlay = () => { };
    public event Action<string> FailedToReceiveAd = message => { };
    public event Action LeavingApplication = () => { };
    public event Action ReceivedAd = () => { };
    public event Action ShowingOverlay = () => { };

    protected PBAdPlugin()
    {
    }

    public abstract void CreateBannerView(string publisherId, string adSize, bool positionAtTop);
    public virtual void disable()
    {
        // Clears all subscribers, then hides the banner, marks it unloaded and disabled, turns off
        // interstitials and passes string.Empty as the native handler name.
        this.FailedToReceiveAd = null;
        this.ReceivedAd = null;
        this.ShowingOverlay = null;
        this.DismissedOverlay = null;
        this.LeavingApplication = null;
        this.adVisible = true;
        this.HideBannerView();
        this.adLoaded = false;
        this.bannerEnabled = false;
        this.interstitialEnabled = false;
        this.SetCallbackHandlerName(string.Empty);
    }

    public abstract bool didShowInterstitial();

    public void checkAdHeight()
    {
        PBInfo.Log("Checking adHeight...");
        // Runs only while an ad is loaded and its height is still 0. OnReceiveAd zeroes adHeight,
        // and the check keeps repeating until a positive height is stored.
        if (this.adLoaded && (this.adHeight == 0))
        {
            this.actualHeight = this.GetAdHeight();
            if (this.actualHeight > this.adHeight)
            {
                this.adHeight = this.actualHeight;
            }
            PBInfo.Log("*****\nGot Height: " + this.actualHeight + "\n*****");
            // AdManager.adHeight only grows: a larger height is copied up and
            // PBInfo.onOrientationChanged is called. Example: with the manager at 50 and this
            // plugin reporting 90, the manager takes 90.
            if (this.adHeight > AdManager.adHeight)
            {
                AdManager.adHeight = this.actualHeight;
                PBInfo.onOrientationChanged();
            }
        }
    }

    public abstract int GetAdHeight();
    public abstract void HideBannerView();
    public abstract bool isInterstitialReady();
    public void onDismissedOverlay()
    {
        currentAdPlugin = this;
        if (this.DismissedOverlay != null)
        {
            this.DismissedOverlay();
        }
    }

    public void onFailedToReceiveAd(string message)
    {
        currentAdPlugin = this;
        // Failure and success set lastBannerRequestFailed to opposite values before any listener
        // runs.
        this.lastBannerRequestFailed = true;
        if (this.FailedToReceiveAd != null)
        {
            this.FailedToReceiveAd(message);
        }
    }

    public void onLeavingApplication()
    {
        currentAdPlugin = this;
        if (this.LeavingApplication != null)
        {
            this.LeavingApplication();
        }
    }

    public void onRecieveAd()
    {
        currentAdPlugin = this;
        this.lastBannerRequestFailed = false;
        if (this.ReceivedAd != null)
        {
            this.ReceivedAd();
        }
    }

    public void onShowingOverlay()
    {
        currentAdPlugin = this;
        if (this.ShowingOverlay != null)
        {
            this.ShowingOverlay();
        }
    }

    public abstract void RecreateBannerView();
    public abstract void RequestBannerAd(bool isTesting, string extras = null);
    public abstract void RequestInterstitialAd(bool isTesting, string AdID);
    public abstract void SetCallbackHandlerName(string callbackHandlerName);
    public abstract void SetTestDeviceIDs(string[] deviceIDs);
    public abstract bool showInterstitial(bool isTesting);
    public abstract void ShowBannerView();
}
