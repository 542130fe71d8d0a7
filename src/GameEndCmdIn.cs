/*
 * End-of-game result: the winner's uid, player records, per-user scores and the prize.
 */
using UnityEngine;

public class GameEndCmdIn : DataClass 
{
	public string winnerUid;
	
	public PlayerData[] players;
	
	public ScoreData[] gameScores;
	
	public long prize;
}
