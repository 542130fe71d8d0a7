/*
 * End-of-turn report with ball positions (written under the JSON key "positions"), pocketed balls,
 * the turn id and a foul code kept as an int.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using JsonFx.Json;

public class EndTurnCmd : DataClass 
{
	[JsonName("positions")]
	public List<BallPositionData> ballPositions;
	public List<BallInHoleData> inBalls;
	public int turnId;
	public int faulType = -1;
	
	/// <summary>
	/// Both lists start empty, so a command built without arguments never holds null lists.
	/// </summary>
	public EndTurnCmd ()
	{
		command = ConnectionConsts.EndTurnCmd;
		inBalls = new List<BallInHoleData>();
		ballPositions = new List<BallPositionData>();
	}
	
	/// <summary>
	/// Chains the default constructor for the command code; a null inBalls is replaced by a new
	/// empty list.
	/// </summary>
	public EndTurnCmd ( List<BallPositionData> ballPositions, int turnId, [Optional] [DefaultParameterValue(null)]List<BallInHoleData> inBalls, [Optional] [DefaultParameterValue(FaulType.NO_FAUL)]FaulType faul  ) : this() 
	{
		this.ballPositions = ballPositions;
		this.turnId = turnId;
		if( inBalls == null )
		{
			this.inBalls = new List<BallInHoleData>();
		}
		else
		{
			this.inBalls = inBalls;
		}
		this.faul = faul;
	}

	/// <summary>
	/// Typed view over faulType; JsonIgnore keeps it out of the JSON, so only the int is written,
	/// and that int is -1 until a foul is set.
	/// </summary>
	[JsonIgnore]
	public FaulType faul
	{
		get
		{
			return (FaulType)faulType;
		}

		set
		{
			faulType = (int)value;
		}
	}
}
