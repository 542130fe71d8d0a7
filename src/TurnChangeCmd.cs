/*
 * Turn change notice: turn data under the JSON key turnPrint, inBalls as an int array, ball
 * positions, foul type and game id.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class TurnChangeCmd : DataClass
{
	[JsonName("turnPrint")]
	public TurnData turnData;
	public int[] inBalls;
	public List<BallPositionData> ballPositions;
	public FaulType faulType;
	public int gameId;
	
	public TurnChangeCmd ()
	{
		command = ConnectionConsts.TurnChangeCmd;
	}
}
