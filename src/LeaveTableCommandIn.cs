/*
 * Incoming leave-table command naming a user by uid.
 */
using UnityEngine;
using JsonFx.Json;

public class LeaveTableCommandIn : DataClass 
{
	public string uid;
}
