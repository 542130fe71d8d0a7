/*
 * Connects the shop to the Unibill billing plugin and to the game server. GetProducts downloads
 * the chip and cash catalogue into DataManager and tags each entry with its type. BuyItem starts a
 * store purchase. A completed purchase event reaches VerifyPayment, which posts the store receipt
 * to the server. WaitForVerifyRequest then sends a chip refresh, hides the shop and shows the
 * payment popup. Awake sets the static instance, and Start wires the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unibill;
using UnityEngine;
using JsonFx.Json;

public class PaymentManager : MonoBase
{
	public static PaymentManager instance;
	
	public static string PRODUCTS_URL = "/products/get_products/";
    public static string VERIFY_URL = "/order/verify/";
	void Awake()
	{
		base.Awake();
		instance=this;
	}
    void Start()
    {
        base.Start();
        this.PrepareCallbacks();
    }
    public void PrepareCallbacks()
    {
        // Listeners are removed first because C# events accept duplicate subscriptions, so calling
        // PrepareCallbacks again would otherwise fire each handler twice.
        this.RemoveUnibillListeners();
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchased;
        // Cancellation shares the failure handler, so both outcomes only log the item id.
        Unibiller.onPurchaseCancelled += onFailed;
        if (!Unibiller.Initialised)
        {
			Unibiller.Initialise(null);
        }
    }
    private void RemoveUnibillListeners()
    {
        Unibiller.onBillerReady -= onBillerReady;
        Unibiller.onPurchaseFailed -= onFailed;
        Unibiller.onPurchaseCompleteEvent -= onPurchased;
        Unibiller.onPurchaseCancelled -= onFailed;
    }

    private void onBillerReady(UnibillState state)
    {
		if(state == UnibillState.SUCCESS)
		{
			Log.p("Biller Ready" + state.ToString());
		}
		else
		{
			Log.p("Biller error");
		}
    }
    private void onPurchased(PurchaseEvent e)
    {
        VerifyPayment(e);
    }
    private void onFailed(PurchasableItem item)
    {
        Log.p("Failed" + item.Id);
    }
    public string localizedPriceString(string productId)
    {
        PurchasableItem item2 = Unibiller.GetPurchasableItemById(productId);
        if (item2 != null)
        {
            return item2.localizedPriceString;
        }
        // Returns null when Unibill has no item with this id.
        return null;
    }
    public void BuyItem(PurchaseData data)
    {
        // If Unibill has not finished initialising, the purchase request is dropped without any
        // message.
        if (Unibiller.Initialised)
        {
			Log.p("İbuyclicked initilized");	
			Log.p("buyclicked store id:" + data.store_id);
            Unibiller.initiatePurchase(data.store_id, string.Empty);
        }
    }

    public void GetProducts()
    {
        string url = DataManager.SERVER_PATH + PRODUCTS_URL;
        // The result is SERVER_PATH + "/products/get_products/android/" + the user id.
        url+="android/"+DataManager.instance.myUserData.userId;
        WWW www = new WWW(url);
        StartCoroutine(WaitForProductsRequest(www));
    }
    private IEnumerator WaitForProductsRequest(WWW www)
    {
        yield return www;
        string productData = www.text;
        JsonReader reader = new JsonReader(productData);
        ProductsData deserialized = null;
        deserialized = reader.Deserialize<ProductsData>();
        DataManager.instance.chipDatas = deserialized.chip;
        DataManager.instance.moneyDatas = deserialized.cash;
        // Each entry is tagged so that purchases can later report an item type of "chip" or
        // "cash".
        foreach (PurchaseData tmpData in DataManager.instance.chipDatas)
        {
            tmpData.type = "chip";
        }
        foreach (PurchaseData tmpData in DataManager.instance.moneyDatas)
        {
            tmpData.type = "cash";
        }
    }

    public void VerifyPayment(PurchaseEvent e)
    {
        try
        {
            string url = DataManager.SERVER_PATH + VERIFY_URL;
            PurchaseData purchaseData = DataManager.instance.GetPurchaseDataWithId(e.PurchasedItem.Id);
            PurchaseVerifyData newData = new PurchaseVerifyData();
            newData.uid = DataManager.instance.myUserData.userId;
            newData.item = purchaseData.store_id;
            newData.item_type = purchaseData.type;
            newData.virtual_amount = purchaseData.virtual_amount;
            url += "android";
            // The receipt is parsed as a JSON object and its json and signature fields are posted
            // to the server. If either key is missing, a KeyNotFoundException is raised and
            // handled by the catch below.
            Dictionary<string, object> dict = JsonReader.Deserialize<Dictionary<string, object>>(e.Receipt);
            newData.json = dict["json"] as string;
            newData.signature = dict["signature"] as string;
            BIManager.sendKontagentAndPurchase(purchaseData.store_id, purchaseData.price.ToString(), purchaseData.currency);

            // An empty stored value means no purchase has been recorded on this device yet.
            // Writing it right after sending the event makes the first-purchase event go out only
            // once.
            if (StorageUtil.ReadFirstPurchase() == string.Empty)
            {
                BIManager.sendAdjustFirstPurchase();
                StorageUtil.WriteFirstPurchase();
            }

            WWWForm form = PurchaseVerifyData.createForm(newData);
            WWW www = new WWW(url, form);
            StartCoroutine(WaitForVerifyRequest(www));
        }
        catch (Exception ex)
        {
            // Debug builds rethrow the error so it shows up. Other builds log a warning and send
            // the stack trace as an automatic report.
            if (Debug.isDebugBuild)
            {
                throw ex;
            }
            else
            {
                Log.w("Payment Verify Error!!!!!!");
                DataManager.instance.sendAutoReport("AUTO REPORT:PaymentManager::VerifyPayment\n" + ex.StackTrace);
            }
        }
    }
    private IEnumerator WaitForVerifyRequest(WWW www)
    {
        yield return www;
        // The server response is parsed back into PurchaseVerifyData, and its item field is used
        // to find the purchased entry and its url.
        PurchaseVerifyData tmpData = PurchaseVerifyData.create(www.text);
		
		// This runs once the request finishes, whatever the response contains.
		ConnectionManager.Send(new ChipRefreshCmdOut (), false, false);

        DisplayManager.instance.HideShopPopup();
        PurchaseData doneData = DataManager.instance.GetPurchaseDataWithId(tmpData.item);
        DataManager.instance.ShowPaymentPopup(doneData.url);
    }
}
