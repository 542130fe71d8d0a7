/*
 * Purchase receipt details that are parsed from JSON and turned into a web form for verification.
 * create deserializes a receipt, and createForm writes its fields together with a time stamp and a
 * hash computed over several of them.
 */
using JsonFx.Json;
using System;
using UnityEngine;

public class PurchaseVerifyData
{
	public string uid;
	public float virtual_amount;
	public string item;
	public string item_type;
	public string signature;
	public string json;
    
	public PurchaseVerifyData() { }
	
	/// <summary>
	/// Returns null and logs a warning when parsing throws, so callers must check the result.
	/// </summary>
	public static PurchaseVerifyData create( string value )
	{
		PurchaseVerifyData result = null;
		
		try
		{
			JsonReader reader = new JsonReader(value);
			result = reader.Deserialize<PurchaseVerifyData>();
		}
		catch (Exception e)
		{
			Log.w("PurchaseVerifyData create:", e.Message);
		}
		
		return result;
	}

	public static WWWForm createForm( PurchaseVerifyData data )
	{
		// time is the current UTC Windows file time (100-nanosecond ticks) as a decimal string,
		// and the same string goes into both the time field and the hash input.
		DateTime utcDate = DateTime.UtcNow;
		string time = utcDate.ToFileTimeUtc().ToString();

		WWWForm result = new WWWForm();
		result.AddField("uid", DataManager.instance.myUserData.userId );
	
		result.AddField("virtual_amount", data.virtual_amount.ToString());
		result.AddField("item", data.item);
		result.AddField("item_type", data.item_type);
		result.AddField("signature", data.signature);
		result.AddField("json", data.json);
		result.AddField("time", time);
		// The hash input is data.uid, amount, item, item type and time concatenated in that order
		// with a fixed suffix; signature and json are not part of it, and any change to order or
		// number formatting changes the hash.
		result.AddField("hash", StringUtil.ComputeHash(data.uid + data.virtual_amount.ToString() + data.item + data.item_type + time +"HASH_SALT_PLACEHOLDER"));
		
		return result;
	}
}
