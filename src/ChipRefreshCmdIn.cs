/*
 * Incoming reply to a chip refresh, carrying a single user record.
 */
using UnityEngine;

public class ChipRefreshCmdIn : DataClass 
{
	public UserData user;
}
