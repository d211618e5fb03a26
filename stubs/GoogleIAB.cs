// Stand-in for the Google in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo): billing is supported, every sku costs 0.99 USD, and every purchase fails as unpaid.
// Only a test can pay: GoogleIAB.PayForTest(sku) makes the next purchaseProduct(sku) succeed.
// Events are raised at once, inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
	static readonly List<string> paidForTest = new List<string>();
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	// Test hook: only tests call this. The next purchaseProduct(sku) succeeds.
	public static void PayForTest(string sku)
	{
		paidForTest.Add(sku);
	}

	/// <summary>
	/// publicKey is ignored here; the plug-in uses it to check the signatures of purchases.
	/// </summary>
	public static void init(string publicKey)
	{
		GoogleIABManager.RaiseBillingSupported();
	}

	// Answers the purchases made and not consumed (none unless a test paid) and one GoogleSkuInfo
	// per sku asked for.
	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			infos.Add(new GoogleSkuInfo(sku, "990000", "USD"));
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(owned), infos);
	}

	public static void purchaseProduct(string sku)
	{
		if (!paidForTest.Remove(sku))
		{
			Debug.Log("GoogleIAB purchase of " + sku + " failed: unpaid");
			GoogleIABManager.RaisePurchaseFailed("unpaid: there is no payment in this build");
			return;
		}
		GooglePurchase purchase = new GooglePurchase(sku, GooglePurchase.GooglePurchaseState.Purchased, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		owned.Add(purchase);
		Debug.Log("GoogleIAB purchase of " + sku + " succeeded");
		GoogleIABManager.RaisePurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.Find(p => p.productId == sku);
		if (purchase == null)
		{
			GoogleIABManager.RaiseConsumePurchaseFailed("no purchase of " + sku + " to consume");
			return;
		}
		owned.Remove(purchase);
		GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
#pragma warning disable 0067 // the stand-in never raises these
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
#pragma warning restore 0067

	internal static void RaiseBillingSupported()
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
	}

	internal static void RaisePurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(error);
	}

	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
			consumePurchaseSucceededEvent(purchase);
	}

	internal static void RaiseConsumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null)
			consumePurchaseFailedEvent(error);
	}
}

/// <summary>
/// Only productId, purchaseState and purchaseTime are kept; the plug-in's GooglePurchase also
/// carries fields such as orderId, purchaseToken and signature, which this stub lacks.
/// </summary>
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Refunded
	}

	public string productId;
	public GooglePurchaseState purchaseState;
	public long purchaseTime;

	internal GooglePurchase(string productId, GooglePurchaseState purchaseState, long purchaseTime)
	{
		this.productId = productId;
		this.purchaseState = purchaseState;
		this.purchaseTime = purchaseTime;
	}
}

public class GoogleSkuInfo
{
	public string productId;
	public string priceAmountMicros;
	public string priceCurrencyCode;

	internal GoogleSkuInfo(string productId, string priceAmountMicros, string priceCurrencyCode)
	{
		this.productId = productId;
		this.priceAmountMicros = priceAmountMicros;
		this.priceCurrencyCode = priceCurrencyCode;
	}
}
