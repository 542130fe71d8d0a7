/*
 * Sends analytics events to two services: Kontagent, through KontagentServiceAndroid, and Adjust.
 * Initilize builds one shared instance. Outside the editor, the constructor sets the Adjust app
 * token, initializes Kontagent and attaches an Adjust component to a new GameObject. The static
 * send methods read the current user from DataManager.instance.myUserData. Each send path returns
 * early in the editor, so no event leaves an editor session.
 */
using UnityEngine;

public class BIManager
{
	/// <summary>
	/// The Android app token is assigned in the constructor, and the Android event tokens are what
	/// the Adjust send methods below pass to sendAdjustEvent.
	/// </summary>
	const string AdjustAndroidAppToken = "ADJUST_ANDROID_APP_TOKEN";
	const string AdjustAndroidFirstGameEndToken	= "ADJUST_ANDROID_FIRST_GAME_END_TOKEN";
	const string AdjustAndroidFirstPurchaseToken = "ADJUST_ANDROID_FIRST_PURCHASE_TOKEN";
	const string AdjustAndroidLevel3Token = "ADJUST_ANDROID_LEVEL3_TOKEN";
	
	const string AdjustIosAppToken = "ADJUST_IOS_APP_TOKEN";
	const string AdjustIosFirstGameEndToken	= "ADJUST_IOS_FIRST_GAME_END_TOKEN";
	const string AdjustIosFirstPurchaseToken = "ADJUST_IOS_FIRST_PURCHASE_TOKEN";
	const string AdjustIosLevel3Token = "ADJUST_IOS_LEVEL3_TOKEN";
	
	/// <summary>
	/// Becomes true when Initilize runs in a debug build or when FBSettings.AppId matches the test
	/// id, and nothing in this class sets it back to false.
	/// </summary>
	public static bool testing = false;
	
	#region INITILIZATION
	/// <summary>
	/// Created lazily by Initilize; repeat calls keep the first object, so the constructor's side
	/// effects run once through that path.
	/// </summary>
	public static BIManager instance = null;
	
	public static void Initilize()
	{
		// This check runs on every Initilize call, even when the instance already exists.
		if (Debug.isDebugBuild || FBSettings.AppId == "FACEBOOK_TEST_APP_ID")
		{
			testing = true;	
		}
		
		if (instance == null)
		{
			instance = new BIManager();
		}
	}
	
	public BIManager()
	{		
		// In the editor the constructor stops here, so Kontagent is never initialized and no
		// Adjust object is created.
		if (Application.isEditor)
		{
			return;
		}
		
		// Adjust
		Adjust.appToken = AdjustAndroidAppToken;
		
		// Kontagent
		KontagentServiceAndroid.Initilize();
		
		Adjust adjust = new GameObject("AdjustObject").AddComponent<Adjust>();
		// A GameObject named "Managers" must exist by now, or reading .transform on the null
		// result of Find throws.
		adjust.gameObject.transform.parent = GameObject.Find("Managers").transform;
	}
	#endregion
	#region KontagentEvent

	/// <summary>
	/// Logs a login with the user id as the value, the connect type and the device identifier, plus
	/// device info as JSON; users of type INVALID are skipped.
	/// </summary>
	public static void sendKontagentMobileLogin(bool isGuest)
	{
		if (DataManager.instance.myUserData.userType == (int)UserType.INVALID)
			return;
		
		var dict = getDeviceInfo();
		
		string jsonStr = Facebook.MiniJSON.Json.Serialize(dict);
		
		// The user id must parse as a long, or long.Parse throws before anything is sent.
		sendKontagentEventWithData("Success", long.Parse(DataManager.instance.myUserData.userId), string.Empty, isGuest ? "GuestConnect" : "FacebookConnect", SystemInfo.deviceUniqueIdentifier, jsonStr);
	}
	
	public static void sendKontagentSocPurchase(string PackageId, string price, string currency)
	{
		// The current chip count goes out as the value; unlike the platform purchase methods
		// below, no device data is attached.
		sendKontagentEvent("SocPurchase", DataManager.instance.myUserData.chips, PackageId, price, currency);
	}

	public static void sendKontagentAndPurchase(string PackageId, string price, string currency)
	{
		var dict = getDeviceInfo();
		
		string jsonStr = Facebook.MiniJSON.Json.Serialize(dict);
		
		// Matches sendKontagentIOSPurchase except for the event name.
		sendKontagentEventWithData("AndroidPurchase", DataManager.instance.myUserData.chips, PackageId, price, currency, jsonStr);
	}
	
	public static void sendKontagentIOSPurchase(string PackageId, string price, string currency)
	{
		var dict = getDeviceInfo();
		
		string jsonStr = Facebook.MiniJSON.Json.Serialize(dict);
		
		sendKontagentEventWithData("iOSPurchase", DataManager.instance.myUserData.chips, PackageId, price, currency, jsonStr);
	}
	
	private static void sendKontagentEvent(string n, long v, string st1, string st2, string st3)
	{
		if (Application.isEditor)
		{
			return;
		}
		
		// Every event carries the player's level as its second argument, and v is sent as its
		// decimal string, so 1500 chips becomes "1500".
		KontagentServiceAndroid.SendEvent(n, DataManager.instance.myUserData.level.ToString(), v.ToString(), st1, st2, st3);
	}
	
	private static void sendKontagentEventWithData(string n, long v, string st1, string st2, string st3, string data)
	{
		if (Application.isEditor)
		{
			return;
		}
		
		KontagentServiceAndroid.SendEventWithData(n, DataManager.instance.myUserData.level.ToString(), v.ToString(), st1, st2, st3, data);
	}
	
	/// <summary>
	/// Both id keys receive the same device identifier, and MiniJSON serializes the map to an
	/// object such as {"uu_id":"…","mac_id":"…","device_type":"…"}.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, object> getDeviceInfo()
	{
		var dict = new System.Collections.Generic.Dictionary<string, object>();
		
		dict["uu_id"] = SystemInfo.deviceUniqueIdentifier;
		dict["mac_id"] = SystemInfo.deviceUniqueIdentifier;
		dict["device_type"] = SystemInfo.deviceModel;
		
		return dict;
	}
	
	#endregion
	
	#region AdjustEvent
	public static void sendAdjustFirstGameEnd()
	{
		// No extra parameters are sent with any of these three events.
		sendAdjustEvent(AdjustAndroidFirstGameEndToken, null);
	}
	
	// only for payed user
	public static void sendAdjustFirstPurchase()
	{	
		sendAdjustEvent(AdjustAndroidFirstPurchaseToken, null);
	}
	
	public static void sendAdjustLevel3()
	{
		sendAdjustEvent(AdjustAndroidLevel3Token, null);
	}
	
	private static void sendAdjustEvent(string eventToken, System.Collections.Generic.Dictionary<string, string> parameters = null)
	{
		if (Application.isEditor)
		{
			return;
		}
		
		Adjust.trackEvent(eventToken, parameters);
	}
	#endregion
}
