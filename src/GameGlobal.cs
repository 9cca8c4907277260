/*
 * Keeps one global object alive across scene loads. The first GameGlobal to wake, or the first
 * call to CreateGlobalGameObject, claims m_globalObject, marks it DontDestroyOnLoad, adds PBInfo
 * and PurchaseManager, creates the AdManager and routes PBInfo's orientation changes to
 * GameEventManager. Remove Ads starts a purchase; on success its callback sets
 * didPurchaseRemoveAds and replays an orientation change.
 */
using UnityEngine;

/// <summary>
/// The global object kept over scene loads: it holds PBInfo and the PurchaseManager, creates the
/// AdManager, and owns the remove-ads purchase.
/// </summary>
public class GameGlobal : MonoBehaviour
{
    public const string RemoveAdToken = "YOUR_REMOVE_ADS_SKU";
    public static readonly string[] AllPurchaseTokens = { RemoveAdToken };

    public static bool didPurchaseRemoveAds = false;

    public static bool hasAds {
        get { return !didPurchaseRemoveAds; }
    }

    /// <summary>
    /// Set once. Every later call to CreateGlobalGameObject returns at once, so only the first
    /// object gets PBInfo, PurchaseManager and the AdManager.
    /// </summary>
    static GameObject m_globalObject = null;

    void Awake()
    {
        if (m_globalObject == null) {
            CreateGlobalGameObject(gameObject);
        }
    }

    public static void CreateGlobalGameObject(GameObject go)
    {
        if (m_globalObject != null) {
            return;
        }

        if (go == null) {
            go = new GameObject("_GameGlobal");
        }

        m_globalObject = go;
        DontDestroyOnLoad(go);

        // When Awake passes its own object, that object already has a GameGlobal, so no second one
        // is added.
        if (go.GetComponent<GameGlobal>() == null) {
            go.AddComponent<GameGlobal>();
        }
        go.AddComponent<PBInfo>();
        go.AddComponent<PurchaseManager>();

        AdManager.CreateAdManager();

        // the screens re-lay out when the device turns
        PBInfo.onOrientationChanged += OnOrientationChanged;
    }

    static void OnOrientationChanged()
    {
        WordGames.GameEventManager.TriggerOrientationChange(PBInfo.isLandscaped);
    }

    public static void RemoveAdTapped()
    {
        PurchaseManager.PurchaseItem(RemoveAdToken, 1, RemoveAdPurchaseComplete);
    }

    static void RemoveAdPurchaseComplete(string purchaseID, int quantity, object transaction, bool success)
    {
        if (success) {
            if (purchaseID == RemoveAdToken) {
                didPurchaseRemoveAds = true;
                // Replays an orientation change with the current orientation, so every
                // OrientationChange listener lays out again now that hasAds is false.
                PBInfo.onOrientationChanged();
            }
        } else if (!PurchaseManager.instance.purchasesEnabled) {
            AlertBoxDialog.ShowAlertBox(null, PBConstants.purchaseDisabledTitle, PBConstants.purchaseDisabledPrompt, PBConstants.OK, null);
        }
    }

    public static void LogEvent(string name, string detail)
    {
        Debug.Log("Event: " + name + " (" + detail + ")");
    }
}
