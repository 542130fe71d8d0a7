/*
 * Table snapshot received on joining: table info, players, spectators, room id and scores; the
 * constructor presets the JoinTableCmdIn code.
 */
using UnityEngine;

public class JoinTableCmdIn : DataClass
{
	public TableData tableInfo;
	public UserData[] players;
	public UserData[] spectators;
	public int roomId;
	public ScoreData[] scores;

	public JoinTableCmdIn () 
	{
		command = ConnectionConsts.JoinTableCmdIn;
	}
}
