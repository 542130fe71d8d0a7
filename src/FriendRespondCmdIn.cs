/*
 * Incoming answer to a friend request: user id, friend data and a boolean result.
 */
using UnityEngine;

public class FriendRespondCmdIn : DataClass
{
	public string userId;
	public FriendData user;
	public bool result;
}
