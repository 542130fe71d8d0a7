// Stand-in for Unibill, the in-app billing plug-in (the billing service is not available here): the
// catalogue is read from Unibill/catalogue.json; every purchase fails (unpaid) unless a test's own call
// to CompleteNextPurchase lets the next one complete, with a receipt signed by SignReceipt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Unibill;

namespace Unibill
{
	public enum UnibillState { SUCCESS }

	public class PurchaseEvent
	{
		public PurchasableItem PurchasedItem;
		public string Receipt;
	}
}

public class PurchasableItem
{
	public string Id;
	public string localizedTitle;
	public string localizedPriceString;
}

public class Unibiller
{
	/// <summary>The key the receipts are signed with; the server stand-in checks them with it.</summary>
	public const string RECEIPT_KEY = "billing-stand-in-key";

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseCancelled;

	public static bool Initialised { get; private set; }
	private static List<PurchasableItem> items;
	private static bool completeNext;

	public static void Initialise(List<object> changedItems)
	{
		string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Unibill", "catalogue.json"));
		items = JsonSerializer.Deserialize<List<PurchasableItem>>(json, new JsonSerializerOptions { IncludeFields = true });
		Initialised = true;
		onBillerReady?.Invoke(UnibillState.SUCCESS);
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return items?.Find(i => i.Id == id);
	}

	public static void initiatePurchase(string id, string developerPayload)
	{
		PurchasableItem item = GetPurchasableItemById(id) ?? new PurchasableItem { Id = id };
		if (!completeNext)
		{
			onPurchaseFailed?.Invoke(item);
			return;
		}
		completeNext = false;
		string json = JsonSerializer.Serialize(new Dictionary<string, object> { ["orderId"] = Guid.NewGuid().ToString("N"), ["productId"] = id, ["developerPayload"] = developerPayload });
		string receipt = JsonSerializer.Serialize(new Dictionary<string, string> { ["json"] = json, ["signature"] = SignReceipt(json) });
		onPurchaseCompleteEvent?.Invoke(new PurchaseEvent { PurchasedItem = item, Receipt = receipt });
	}

	/// <summary>For tests only: the next purchase completes as if the store had been paid.</summary>
	public static void CompleteNextPurchase()
	{
		completeNext = true;
	}

	/// <summary>For tests only: a fresh start of the app, as in a new process (no listeners, not initialised).</summary>
	public static void Reset()
	{
		onBillerReady = null; onPurchaseFailed = null; onPurchaseCompleteEvent = null; onPurchaseCancelled = null;
		Initialised = false; completeNext = false;
	}

	public static string SignReceipt(string json)
	{
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(RECEIPT_KEY)))
			return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(json)));
	}
}
