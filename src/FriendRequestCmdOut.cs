/*
 * Outgoing friend request addressed to the given user id.
 */
using UnityEngine;

public class FriendRequestCmdOut : DataClass
{
	public string userId;
	
	public FriendRequestCmdOut ( string userId )
	{
		command = ConnectionConsts.FriendRequestCmdOut;
		this.userId = userId;
	}
}
