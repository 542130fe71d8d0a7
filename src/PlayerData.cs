/*
 * A UserData subtype with no extra fields, used for the player list in GameEndCmdIn.
 */
using UnityEngine;
using JsonFx.Json;

public class PlayerData : UserData
{
	public PlayerData () {}
}
