/*
 * Outgoing reply to a friend request from the given user, with the boolean answer carried in
 * result.
 */
using UnityEngine;

public class FriendRespondCmdOut : DataClass
{
	public string userId;
	public bool result;
	
	public FriendRespondCmdOut ( string userId, bool result )
	{
		command = ConnectionConsts.FriendRespondCmdOut;
		this.userId = userId;
		this.result = result;
	}
}
