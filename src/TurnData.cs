/*
 * Turn state for one user, read under the uid JSON key; hitToBlack and reverseBallType are
 * JsonIgnore'd and stay local.
 */
using UnityEngine;
using JsonFx.Json;

public class TurnData
{
	[JsonName("uid")]
	public string userId;
	public int turnId;
	public int turnRemainingTime;
	public TurnState turnState;
	public HitType hitType;
	public BallType ballType;
	[JsonIgnore]
	public bool hitToBlack;
	
	[JsonIgnore]
	public BallType reverseBallType
	{
		get { return EnumUtil.ToEnum<BallType>( EnumUtil.ToInt( ballType ) * -1 ); }
	}

}
