/*
 * Incoming friend-delete command carrying a single user id.
 */
using UnityEngine;

public class FriendDeleteCmdIn : DataClass
{
	public string userId;
}
