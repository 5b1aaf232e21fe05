// Stands in for the Android Native plug-in's Google Play billing: it connects, but has no product details and every purchase fails unpaid, unless a test's own SetPaid call marked that product paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate
{
	public string SKU;
	public string LocalizedPrice;
}

public class GooglePurchaseTemplate
{
	public string OrderId;
	public string PackageName;
	public string SKU;
	public string State;
	public long Time;
	public string Token;
	public string OriginalJson;
	public string Signature = string.Empty;
}

public class BillingResult
{
	public bool IsSuccess;
	public GooglePurchaseTemplate Purchase;

	public BillingResult(bool success, GooglePurchaseTemplate purchase = null)
	{
		IsSuccess = success;
		Purchase = purchase;
	}
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public Dictionary<string, GooglePurchaseTemplate> Purchases = new Dictionary<string, GooglePurchaseTemplate>();

	public GoogleProductTemplate GetProductDetails(string sku)
	{
		return Products.Find(p => p.SKU == sku);
	}

	public GooglePurchaseTemplate GetPurchaseDetails(string sku)
	{
		GooglePurchaseTemplate purchase;
		Purchases.TryGetValue(sku, out purchase);
		return purchase;
	}

	public bool IsProductPurchased(string sku)
	{
		return Purchases.ContainsKey(sku);
	}
}

public class AndroidInAppPurchaseManager
{
	public static AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	public static event Action<BillingResult> ActionBillingSetupFinished = delegate {};
	public static event Action<BillingResult> ActionProductPurchased = delegate {};
	public static event Action<BillingResult> ActionProductConsumed = delegate {};
	public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate {};

	private static HashSet<string> paid = new HashSet<string>();
	private static int orders;

	public AndroidInventory Inventory = new AndroidInventory();
	private List<string> products = new List<string>();

	/// <summary>
	/// For tests only: the next purchase of sku is paid.
	/// </summary>
	public static void SetPaid(string sku)
	{
		paid.Add(sku);
	}

	public void AddProduct(string sku)
	{
		if (!products.Contains(sku))
			products.Add(sku);
	}

	public void Connect()
	{
		ActionBillingSetupFinished(new BillingResult(true));
	}

	public void RetrieveProducDetails()
	{
		ActionRetrieveProducsFinished(new BillingResult(true));
	}

	public void Purchase(string sku)
	{
		if (!products.Contains(sku) || !paid.Remove(sku))
		{
			Debug.Log("[Billing] " + sku + " not paid");
			ActionProductPurchased(new BillingResult(false));
			return;
		}

		GooglePurchaseTemplate purchase = new GooglePurchaseTemplate();
		purchase.OrderId = "local." + (++orders);
		purchase.PackageName = Application.identifier;
		purchase.SKU = sku;
		purchase.State = "PURCHASED";
		purchase.Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		purchase.Token = Guid.NewGuid().ToString("N");
		purchase.OriginalJson = string.Format("{{\"orderId\":\"{0}\",\"packageName\":\"{1}\",\"productId\":\"{2}\",\"purchaseTime\":{3},\"purchaseState\":0,\"purchaseToken\":\"{4}\"}}",
			purchase.OrderId, purchase.PackageName, sku, purchase.Time, purchase.Token);
		Inventory.Purchases[sku] = purchase;
		ActionProductPurchased(new BillingResult(true, purchase));
	}

	public void Consume(string sku)
	{
		GooglePurchaseTemplate purchase = Inventory.GetPurchaseDetails(sku);
		Inventory.Purchases.Remove(sku);
		ActionProductConsumed(new BillingResult(purchase != null, purchase));
	}
}
