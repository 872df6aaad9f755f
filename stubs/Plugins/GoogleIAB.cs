// Stand-in for Prime31's Google Play in-app billing plugin (Prime31/Google): a store that answers every purchase as not paid.
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
	public string originalJson;
	public string signature;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

// The answers go out as the plugin's messages (billingSupportedEvent, purchaseFailedEvent, ...) to every live object that
// has a method of that name, as InAppBillingManager's handlers expect; several values travel as one object[].
public static class GoogleIAB
{
	public static string ListPrice = "$0.99";
	static bool answerPaid;
	static int orders;
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	// Only a test's own call makes the store take payment.
	public static void AnswerPaidForTest(bool paid) { answerPaid = paid; }

	static void Answer(string message, object value)
	{
		Debug.Log("GoogleIAB -> " + message);
		foreach (GameObject root in new List<GameObject>(Engine.Roots))
		{
			if (!root) continue;
			if (value == null) root.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
			else root.BroadcastMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void init(string publicKey)
	{
		Answer("billingSupportedEvent", null);
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus) infos.Add(new GoogleSkuInfo { productId = sku, price = ListPrice });
		Answer("queryInventorySucceededEvent", new object[] { new List<GooglePurchase>(owned), infos });
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!answerPaid)
		{
			Answer("purchaseFailedEvent", new object[] { "Purchase of " + sku + " not paid", 1 });
			return;
		}
		orders++;
		GooglePurchase p = new GooglePurchase { productId = sku, signature = string.Empty };
		p.originalJson = System.Text.Json.JsonSerializer.Serialize(new { orderId = "GPA.test." + orders, productId = sku, purchaseState = 0, developerPayload, purchaseToken = "token." + orders });
		owned.Add(p);
		Answer("purchaseCompleteAwaitingVerificationEvent", new object[] { p.originalJson, p.signature });
		Answer("purchaseSucceededEvent", p);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase p = owned.Find(x => x.productId == sku);
		if (p == null)
		{
			Answer("consumePurchaseFailedEvent", "Item " + sku + " is not owned");
			return;
		}
		owned.Remove(p);
		Answer("consumePurchaseSucceededEvent", p);
	}
}
