/*
 * Action attached to a server notification, with type, label and payload strings; the nested
 * struct holds the known "Url" type value.
 */
using UnityEngine;
using JsonFx.Json;

public class CustomNotificationActionData
{
	public string type;
	public string label;
	public string payload;
	
	[JsonIgnore]
	public struct NOTIFICATION_ACTION_TYPE
	{
		public static string URL = "Url";
	}
}
