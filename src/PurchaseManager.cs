/*
 * Wraps in-app purchasing in one persistent MonoBehaviour singleton. CreatePurchaseManager, called
 * directly or from Awake, makes or adopts a GameObject and attaches this component. On Android it
 * then subscribes the instance's handlers to AmazonIAPManager's static events, spawns an
 * AmazonIAPManager object and requests item data for GameGlobal.AllPurchaseTokens, repeating the
 * request after each resume. The item-data reply fills the static availableItems and
 * unavailableSkus and decides purchasesEnabled. PurchaseItem stores a single completion handler
 * and marks a transaction as pending, and the later success or failure event goes through
 * ProcessTransaction, which clears that mark and calls and drops the handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;

public class PurchaseManager : MonoBehaviour {

    /// <summary>
    /// Set only inside CreatePurchaseManager; most static members dereference it, so
    /// CreatePurchaseManager (or a scene Awake) has to run before them.
    /// </summary>
    public static PurchaseManager instance { get; private set; }

    private static GameObject purchaseManagerGlobal;

	/// <summary>
	/// True from the moment PurchaseItem starts a request until ProcessTransaction handles its
	/// result; while true, further purchases are refused at once.
	/// </summary>
	bool alreadyInTransaction = false;
    /// <summary>
    /// Becomes true only when an item-data reply lists at least one item; reInitialize and a failed
    /// item-data request set it back to false.
    /// </summary>
    public bool purchasesEnabled = false;

    public bool isRestoring { get; private set; }

    private int restoreCount = 0;

    public static string userId { get; private set; }
    /// <summary>
    /// Keyed by sku and null until the first item-data reply; each reply replaces the whole
    /// dictionary rather than merging into it.
    /// </summary>
    public static Dictionary<string, AmazonItem> availableItems { get; private set; }
    public static List<string> unavailableSkus { get; private set; }

    /// <summary>
    /// The one pending completion callback; ProcessTransaction sets it to null after calling it, so
    /// a later result event with no handler only logs.
    /// </summary>
    private PurchaseCompleteHandler currentHandler = null;

    public static ProcessRestoreTransaction processRestoreTransaction;

    #region Public Methods

    public static bool CanMakePurchases(bool showAlert) {
        return true;
    }

    /// <summary>
    /// When an instance already exists, go is ignored and Initialize is skipped, so setup runs
    /// once; only the DontDestroyOnLoad call below runs on every call.
    /// </summary>
    public static void CreatePurchaseManager(GameObject go = null)
	{
		if(instance == null)
		{
            Debug.Log("Creating purchase object!");

            if (go == null) {
                purchaseManagerGlobal = new GameObject("_purchaseManagerGlobal");
            } else {
                purchaseManagerGlobal = go;
            }
			// An existing component is looked up first, so when Awake passes its own GameObject
			// that component becomes the instance instead of a second one being added.
			instance = purchaseManagerGlobal.GetComponent<PurchaseManager> ();

			if (instance == null)
				instance = purchaseManagerGlobal.AddComponent<PurchaseManager> ();

            Initialize();
        }

        GameObject.DontDestroyOnLoad(purchaseManagerGlobal);

    }

    /// <summary>
    /// Lets a PurchaseManager placed in a scene set itself up; once an instance exists, this Awake
    /// does nothing.
    /// </summary>
    public void Awake()
    {
        if (instance == null)
        {
            Debug.Log("Auto Create Purchase Manager");
            PurchaseManager.CreatePurchaseManager(this.gameObject);
        }
    }
	

	public static void RemoveObserver()
	{
	}
    
    // reInit is when app resumes after background, need to recheck if items are available
    public static void reInitialize() {

        // Purchases stay disabled from here until the new item-data reply arrives, so PurchaseItem
        // refuses requests during the refresh.
        Debug.Log("PurchaseManager: reInitialize");
        instance.purchasesEnabled = false;
        if (Application.platform == RuntimePlatform.Android) {
            Debug.Log("Initializing IAP with tokens");
            AmazonIAP.initiateItemDataRequest(GameGlobal.AllPurchaseTokens);
        } else {
            Debug.Log("Not running on an Android device!");

        }
    }

    /// <summary>
    /// The handlers are attached before the AmazonIAPManager object exists and before the first
    /// request, so any reply event already has subscribers.
    /// </summary>
    private static void Initialize() {
        
        instance.purchasesEnabled = false;
        instance.alreadyInTransaction = false;

        if (Application.platform == RuntimePlatform.Android) {
            AmazonIAPManager.itemDataRequestFailedEvent += instance.itemDataRequestFailedEvent;
            AmazonIAPManager.itemDataRequestFinishedEvent += instance.itemDataRequestFinishedEvent;
            AmazonIAPManager.purchaseFailedEvent += instance.purchaseFailedEvent;
            AmazonIAPManager.purchaseSuccessfulEvent += instance.purchaseSuccessfulEvent;
            AmazonIAPManager.purchaseUpdatesRequestFailedEvent += instance.purchaseUpdatesRequestFailedEvent;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += instance.purchaseUpdatesRequestSuccessfulEvent;
            AmazonIAPManager.onSdkAvailableEvent += instance.onSdkAvailableEvent;
            AmazonIAPManager.onGetUserIdResponseEvent += instance.onGetUserIdResponseEvent;

            GameObject go = new GameObject("_AMZN");
            go.AddComponent<AmazonIAPManager>();

            reInitialize();
            // Each resume after a pause triggers a fresh item-data request.
            PBInfo.onResumeAfterPause += reInitialize;

        } else {
            Debug.Log("Purchases not available!");
        }
    }

    private void itemDataRequestFailedEvent() {
        Debug.Log("itemDataRequestFailedEvent");
        purchasesEnabled = false;
    }

    /// <summary>
    /// Example: a reply with 3 items and 1 unavailable sku enables purchases and builds a 3-key
    /// dictionary. An empty item list leaves purchasesEnabled as it was (false after reInitialize)
    /// and empties the dictionary, and a repeated sku keeps the later item.
    /// </summary>
    private void itemDataRequestFinishedEvent(List<string> unavailableSkus, List<AmazonItem> availableItems) {
        PurchaseManager.unavailableSkus = unavailableSkus;
        if (availableItems != null && availableItems.Count > 0) {
            purchasesEnabled = true;
        } else {
            Debug.Log("No items available for purchase - purchases are disabled!");
        }

        Debug.Log("itemDataRequestFinishedEvent. unavailable skus: " + unavailableSkus.Count + ", avaiable items: " + availableItems.Count);
        // A new dictionary per reply means items missing from the latest reply are no longer
        // available.
        PurchaseManager.availableItems = new Dictionary<string, AmazonItem>();
        foreach (AmazonItem item in availableItems) {
            Debug.Log("Available Item: " + item.sku);
            PurchaseManager.availableItems[item.sku] = item;
        }
    }
    
    /// <summary>
    /// The handler receives "FAILED" rather than the requested sku, with the reason string as its
    /// raw transaction.
    /// </summary>
    private void purchaseFailedEvent(string reason) {
        AmazonIAP.Log("purchaseFailedEvent: " + reason);
        GameGlobal.LogEvent("TransactionFailed", reason);
        ProcessTransaction("FAILED", 1, reason, false);
        AlertBoxDialog.ShowAlertBox(null, "Purchase Failed", "Unable to complete purchase at this time. Please try again later.\n" + reason, "OK", null);
    }

    /// <summary>
    /// The whole receipt is passed to the handler as its raw transaction object.
    /// </summary>
    private void purchaseSuccessfulEvent(AmazonReceipt receipt) {
        AmazonIAP.Log("purchaseSuccessfulEvent: " + receipt);
        GameGlobal.LogEvent("Purchase Event", receipt.sku + ";ID =  " + receipt.token + "; " + receipt.subscriptionStartDate);
        ProcessTransaction(receipt.sku, 1, receipt, true);
        AlertBoxDialog.ShowAlertBox(null, "Purchase Completed", "Thank you for your purchase.", "OK", null);
    }

    private void purchaseUpdatesRequestFailedEvent() {
        AmazonIAP.Log("purchaseUpdatesRequestFailedEvent");
    }

    /// <summary>
    /// Only receipts whose sku equals GameGlobal.RemoveAdToken change game state, by setting
    /// didPurchaseRemoveAds and calling PBInfo.onOrientationChanged; revoked skus are only logged.
    /// </summary>
    private void purchaseUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<AmazonReceipt> receipts) {
        AmazonIAP.Log("purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count + ", purchased SKUs: " + receipts.Count);
        foreach (string sku in revokedSkus) {
            Debug.Log("Revoked: " + sku);
        }
        foreach (AmazonReceipt receipt in receipts) {
            if (receipt.sku == GameGlobal.RemoveAdToken) {
                GameGlobal.didPurchaseRemoveAds = true;
                PBInfo.onOrientationChanged();
            }
            AmazonIAP.Log(receipt.ToString());
        }
        
    }

    private void onSdkAvailableEvent(bool isTestMode) {
        AmazonIAP.Log("onSdkAvailableEvent. isTestMode: " + isTestMode);
    }
	
	private void onGetUserIdResponseEvent(string userId) {
		PurchaseManager.userId = userId;
		AmazonIAP.Log("onGetUserIdResponseEvent: " + userId);
	}

	public static void RestorePurchases()
	{
	}

	public static void setRestoreFlag(bool val) {
		instance.isRestoring = val;
    }


    /// <summary>
    /// Returns GameGlobal.hasAds unchanged.
    /// </summary>
    public static bool validateAdUpgrade()
    {
        if (GameGlobal.hasAds == true)
            return true;
        return false;
    }


    #endregion

    /// <summary>
    /// Needs an '@', at least five characters and '_' at index 2, and joins the first two and the
    /// next two characters with '-'. For example, "en_US@currency=USD" gives "en-US". Any other
    /// input, or a name CultureInfo rejects, returns null.
    /// </summary>
    private static CultureInfo cultureInfoFromIOSLocale(string iosLocale)
    {

        CultureInfo ci = null;
        if (iosLocale.Contains("@") && iosLocale.Length >= 5 && iosLocale[2] == '_')
        {
            string culture = iosLocale.Substring(0, 2) + "-" + iosLocale.Substring(3, 2);
            Debug.Log("new locale: " + culture);
            try
            {
                ci = new CultureInfo(culture);
            }
            catch (Exception e)
            {
                Debug.Log("error => " + e.Message);
                ci = null;
            }
        }

        return ci;
    }

    #region Transaction Handling

    /// <summary>
    /// Clears the pending-transaction mark whether or not a handler is set.
    /// </summary>
    static void ProcessTransaction(string productID, int quantity, object rawTransaction, bool success)
    {
        instance.alreadyInTransaction = false;
        if (instance.currentHandler != null) {
            instance.currentHandler(productID, quantity, rawTransaction, success);
            instance.currentHandler = null;
        } else {
            Debug.Log("Current Handler is not set!");
        }
        
        
	}

    #endregion
    #region Purchase Handling

	/// <summary>
	/// There are three outcomes. When purchases are enabled and nothing is pending, the handler is
	/// stored and the result arrives later through the purchase events. When a transaction is
	/// pending, this handler fails at once and the stored one is kept. When purchases are disabled,
	/// the stored handler is cleared and this one fails at once. quantity is only passed back to
	/// the handler.
	/// </summary>
	public static void PurchaseItem (string purchaseID, int quantity, PurchaseCompleteHandler handler)
	{
        if (instance.purchasesEnabled && !instance.alreadyInTransaction) {
            instance.alreadyInTransaction = true;
            instance.currentHandler = handler;
			// Clears any restore flag set by setRestoreFlag.
			instance.isRestoring = false;
            AmazonIAP.initiatePurchaseRequest(purchaseID);
		} else {
            if (instance.alreadyInTransaction) {
                handler(purchaseID, quantity, null, false);
            } else {
                instance.currentHandler = null;
                Debug.Log("Purchases disabled");
                handler(purchaseID, quantity, null, false);
            }
        }
    }

    #endregion 

    /// <summary>
    /// Detaches the same eight instance methods that Initialize attached on Android.
    /// </summary>
    void OnDestroy() {
        if (Application.platform == RuntimePlatform.Android) {
            AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEvent;
            AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
            AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEvent;
            AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
            AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEvent;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEvent;
            AmazonIAPManager.onSdkAvailableEvent -=  onSdkAvailableEvent;
            AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEvent;
        }
    }
}
