/// <summary>
/// The project's ad network ids.
/// </summary>
public static class PBProjectProperties
{
    public const string AdMobBannerID = "YOUR_ADMOB_BANNER_ID";
    public const string AdMobInterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
    public const string AmazonAppID = "YOUR_AMAZON_APP_ID";
}
