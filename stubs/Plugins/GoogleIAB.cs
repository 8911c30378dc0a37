// Stand-in of Prime31's Google Play billing plug-in: answers unpaid (billing supported, empty sku list, purchases fail); only GoogleIAB.MarkBoughtForTest marks a product bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
	static List<string> bought = new List<string>();

	// For tests only: the next purchaseProduct(sku) succeeds and the inventory lists sku, until it is consumed.
	public static void MarkBoughtForTest(string sku)
	{
		if (!bought.Contains(sku))
			bought.Add(sku);
	}

	// Billing is supported: billingSupportedEvent comes in the next frame, as the store's answer does (the caller subscribes after init).
	public static void init(string publicKey)
	{
		GameObject go = new GameObject("GoogleIABManager");
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<GoogleIABManager>();
	}

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in bought)
			purchases.Add(new GooglePurchase(sku));
		GoogleIABManager.QueryInventorySucceeded(purchases, new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		if (bought.Contains(sku))
			GoogleIABManager.PurchaseSucceeded(new GooglePurchase(sku));
	}

	public static void consumeProduct(string sku)
	{
		if (bought.Remove(sku))
			GoogleIABManager.ConsumePurchaseSucceeded(new GooglePurchase(sku));
	}
}

public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

	void Update()
	{
		Destroy(gameObject);
		if (billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void PurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
	}

	internal static void ConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
			consumePurchaseSucceededEvent(purchase);
	}
}

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string productId { get; private set; }
	public GooglePurchaseState purchaseState { get; private set; }

	internal GooglePurchase(string productId)
	{
		this.productId = productId;
		purchaseState = GooglePurchaseState.Purchased;
	}
}

public class GoogleSkuInfo
{
	public string productId { get; private set; }
	public string price { get; private set; }
	public string priceCurrencyCode { get; private set; }
}
