/*
 * Incoming user-info reply carrying one user record.
 */
using UnityEngine;

public class UserInfoCmdIn : DataClass
{
	public UserData user;
}
