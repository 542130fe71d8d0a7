/*
 * Incoming join-room command carrying the room id as a string.
 */
using UnityEngine;

public class JoinRoomCmdIn : DataClass
{
	public string roomId;
}
