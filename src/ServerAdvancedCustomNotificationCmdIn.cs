/*
 * Incoming server notification with a body, a title and an attached action.
 */
using UnityEngine;

public class ServerAdvancedCustomNotificationCmdIn : DataClass
{
	public string body;
	public string title;
	public CustomNotificationActionData action;
}
