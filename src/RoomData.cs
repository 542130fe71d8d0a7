/*
 * Room entry; the JSON keys id and name map to roomId and roomName, alongside minimum level, bet
 * and rules.
 */
using UnityEngine;
using JsonFx.Json;

public class RoomData
{
	[JsonName("id")]
	public int roomId;
	[JsonName("name")]
	public string roomName;
	public int minLevel;
	public long bet;
	public int rules;
}
