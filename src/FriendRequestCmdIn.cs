/*
 * Incoming friend request carrying a user id and that user's friend data.
 */
using UnityEngine;

public class FriendRequestCmdIn : DataClass
{
	public string userId;
	public FriendData user;
}
