// Stand-in for the Google Play billing plug-in (not the plug-in): connects, lists only the
// products that a test gave it, and answers every purchase unpaid (a failure). Only a test's own
// call to AnswerPaidForTest makes it answer paid.
using System;
using System.Collections.Generic;

public class GoogleProductTemplate
{
	public string SKU, Price, LocalizedPrice;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
}

public class BillingResult
{
	public bool IsSuccess;
	public bool IsFailure => !IsSuccess;
	public string Message;
	public GooglePurchaseTemplate Purchase;
}

public class AndroidInAppPurchaseManager
{
	public static event Action<BillingResult> ActionProductPurchased, ActionProductConsumed, ActionBillingSetupFinished, ActionRetrieveProducsFinished;
	public static AndroidInAppPurchaseManager Client { get; private set; } = new AndroidInAppPurchaseManager();
	static bool paid;

	public AndroidInventory Inventory = new AndroidInventory();

	internal static void Reset()
	{
		ActionProductPurchased = ActionProductConsumed = ActionBillingSetupFinished = ActionRetrieveProducsFinished = null;
		Client = new AndroidInAppPurchaseManager();
		paid = false;
	}

	/// <summary>For tests only: the store lists these products.</summary>
	public static void AddProductForTest(string sku, string price) => Client.Inventory.Products.Add(new GoogleProductTemplate { SKU = sku, Price = price, LocalizedPrice = price });
	/// <summary>For tests only: purchases are answered paid.</summary>
	public static void AnswerPaidForTest() => paid = true;

	public void Connect()
	{
		Console.WriteLine("[billing] connected");
		ActionBillingSetupFinished?.Invoke(new BillingResult { IsSuccess = true });
	}
	public void RetrieveProducDetails()
	{
		Console.WriteLine("[billing] products: " + Inventory.Products.Count);
		ActionRetrieveProducsFinished?.Invoke(new BillingResult { IsSuccess = true });
	}
	public void Purchase(string sku)
	{
		Console.WriteLine("[billing] purchase " + sku + (paid ? ": paid" : ": unpaid"));
		ActionProductPurchased?.Invoke(new BillingResult { IsSuccess = paid, Message = paid ? "OK" : "unpaid", Purchase = new GooglePurchaseTemplate { SKU = sku } });
	}
	public void Consume(string sku)
	{
		Console.WriteLine("[billing] consume " + sku);
		ActionProductConsumed?.Invoke(new BillingResult { IsSuccess = true, Purchase = new GooglePurchaseTemplate { SKU = sku } });
	}
}
