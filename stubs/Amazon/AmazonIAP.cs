// Stand-in for Amazon's in-app purchasing plugin, a billing service. It answers unpaid: every
// item asked for is listed as available, and every purchase fails, unless a test's own call has
// set the next purchase to succeed. The answers come from AmazonIAPManager's Update on a later
// frame, as the plugin's callbacks do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AmazonItem
{
	public string sku;
	public string title;
	public string price;
}

public class AmazonReceipt
{
	public string sku;
	public string token;
	public string subscriptionStartDate;

	public override string ToString() { return "sku: " + sku + ", token: " + token + ", subscriptionStartDate: " + subscriptionStartDate; }
}

public static class AmazonIAP
{
	/// <summary>Only a test's own call sets this (the tests see internals); nothing else does.</summary>
	internal static bool s_nextPurchaseSucceeds;
	static readonly List<AmazonReceipt> s_receipts = new List<AmazonReceipt>();

	public static void initiateItemDataRequest(string[] skus)
	{
		List<AmazonItem> items = skus.Select(sku => new AmazonItem { sku = sku, title = sku, price = "$0.99" }).ToList();
		AmazonIAPManager.Answer(() => AmazonIAPManager.RaiseItemDataRequestFinished(new List<string>(), items));
	}

	public static void initiatePurchaseRequest(string sku)
	{
		if (!s_nextPurchaseSucceeds)
		{
			AmazonIAPManager.Answer(() => AmazonIAPManager.RaisePurchaseFailed("The purchase of " + sku + " was not paid."));
			return;
		}
		s_nextPurchaseSucceeds = false;
		AmazonReceipt receipt = new AmazonReceipt { sku = sku, token = Guid.NewGuid().ToString("N"), subscriptionStartDate = "" };
		s_receipts.Add(receipt);
		AmazonIAPManager.Answer(() => AmazonIAPManager.RaisePurchaseSuccessful(receipt));
	}

	internal static List<AmazonReceipt> receipts { get { return s_receipts.ToList(); } }

	public static void Log(string message) { Debug.Log("AmazonIAP: " + message); }
}

public class AmazonIAPManager : MonoBehaviour
{
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;

	static readonly List<KeyValuePair<int, Action>> s_answers = new List<KeyValuePair<int, Action>>();

	internal static void Answer(Action answer) { s_answers.Add(new KeyValuePair<int, Action>(Engine.frameCount, answer)); }

	internal static void RaiseItemDataRequestFinished(List<string> unavailable, List<AmazonItem> items) { itemDataRequestFinishedEvent?.Invoke(unavailable, items); }
	internal static void RaisePurchaseFailed(string reason) { purchaseFailedEvent?.Invoke(reason); }
	internal static void RaisePurchaseSuccessful(AmazonReceipt receipt) { purchaseSuccessfulEvent?.Invoke(receipt); }

	void Awake() { DontDestroyOnLoad(gameObject); }

	/// <summary>The store is ready in test mode; then the user id and the purchase updates.</summary>
	void Start()
	{
		Answer(() => onSdkAvailableEvent?.Invoke(true));
		Answer(() => onGetUserIdResponseEvent?.Invoke("TEST_USER"));
		Answer(() => purchaseUpdatesRequestSuccessfulEvent?.Invoke(new List<string>(), AmazonIAP.receipts));
	}

	void Update()
	{
		List<KeyValuePair<int, Action>> due = s_answers.Where(a => a.Key < Engine.frameCount).ToList();
		foreach (KeyValuePair<int, Action> answer in due)
		{
			s_answers.Remove(answer);
			answer.Value();
		}
	}
}
