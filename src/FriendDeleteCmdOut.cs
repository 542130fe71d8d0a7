/*
 * Outgoing friend-delete request for the given user id.
 */
using UnityEngine;

public class FriendDeleteCmdOut : DataClass
{
	public string userId;

	public FriendDeleteCmdOut( string userId ) 
	{
		command = ConnectionConsts.FriendDeleteCmdOut;
		this.userId = userId;
	}
}
