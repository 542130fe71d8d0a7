/*
 * Command carrying a full user record for a user info change.
 */
using UnityEngine;

public class UserInfoChangeCmd : DataClass 
{
	public UserData user;
}
