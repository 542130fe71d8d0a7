/*
 * Cue-ball placement command; the position constructor chains the default one and zeroes y before
 * storing the position.
 */
using UnityEngine;

public class WhiteBallMoveCmd : DataClass 
{
	public Vector3 position;
	
	public WhiteBallMoveCmd () 
	{
		command = ConnectionConsts.WhiteBallMoveCmd;
	}
	
	public WhiteBallMoveCmd ( Vector3 position ) : this() 
	{
		position.y = 0;
		this.position = position;
	}
}
