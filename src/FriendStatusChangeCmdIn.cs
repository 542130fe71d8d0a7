/*
 * Incoming status update for one friend: online, in-table and challenge availability flags.
 */
using UnityEngine;

public class FriendStatusChangeCmdIn : DataClass
{
	public string userId;
	public bool isInTable;
	public bool online;
	public bool isAvailForChallenge;
}
