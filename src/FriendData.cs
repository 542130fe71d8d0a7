/*
 * User data plus friend status flags; isFacebookFriend is read and written under the JSON key
 * fType.
 */
using UnityEngine;
using JsonFx.Json;

public class FriendData : UserData
{
	public bool online;
	[JsonName("fType")]
	public bool isFacebookFriend;
	public bool isInTable;
	public bool isAvailForChallenge;
	public bool isInstalled;
}
