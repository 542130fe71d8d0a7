/*
 * Parameters for a custom server notification, holding a single int time value.
 */
using UnityEngine;

public class ServerCustomNotificationData 
{
	public int time;
}
