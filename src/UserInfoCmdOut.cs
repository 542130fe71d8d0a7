/*
 * Outgoing request for the info of the given user id.
 */
using UnityEngine;

public class UserInfoCmdOut : DataClass 
{
	public string userId;
	
	public UserInfoCmdOut ( string userId )
	{
		command = ConnectionConsts.UserInfoCmdOut;
		this.userId = userId;
	}
}
