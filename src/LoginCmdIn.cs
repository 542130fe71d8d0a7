/*
 * Login reply holding the user record (JSON key user), rooms, availRoom, installed and
 * not-installed friends, game items and daily bonus; GameItems groups booster packets, cues, user
 * boosters, owned cue ids and the selected cue.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class LoginCmdIn : DataClass 
{
	[JsonName("user")]
	public UserData userData;

	public RoomData[] rooms;

	public int availRoom;

	public List<FriendData> friends;

    public List<FriendData> notInstalled;

    public GameItems gameItems;
	
	public DailyBonusData dailyBonus;
	
	public class GameItems
	{
		public BoosterPacketData[] boosterPackets;
		public CueData[] cues;
		public BoosterData[] userBoosters;
		public string[] userCues;
		public string selectedCue;
	}
}
