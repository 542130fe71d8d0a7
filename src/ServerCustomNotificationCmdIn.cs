/*
 * Incoming server notification naming a message key, with its parameters read from the JSON key
 * params.
 */
using UnityEngine;
using JsonFx.Json;

public class ServerCustomNotificationCmdIn : DataClass 
{
	public string messageKey;

	[JsonName("params")]
	public ServerCustomNotificationData parameters;
}
