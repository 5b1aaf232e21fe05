// Stands in for the Android Native plug-in's Google Play billing: it connects, but has no product details or purchases, and every purchase fails unpaid.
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
	public string OriginalJson;
	public string Signature;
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

	public AndroidInventory Inventory = new AndroidInventory();

	public void AddProduct(string sku)
	{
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
		Debug.Log("[Billing] " + sku + " not paid");
		ActionProductPurchased(new BillingResult(false));
	}

	public void Consume(string sku)
	{
		GooglePurchaseTemplate purchase = Inventory.GetPurchaseDetails(sku);
		Inventory.Purchases.Remove(sku);
		ActionProductConsumed(new BillingResult(purchase != null, purchase));
	}
}
