/*
 * Command that sends the cue's aim angle; the angle constructor chains the default one so the
 * command code is always set.
 */
using UnityEngine;

public class CueMoveCmd : DataClass
{
	public float angle;
	
	public CueMoveCmd ()
	{
		command = ConnectionConsts.CueMoveCmd;
	}
	public CueMoveCmd (float angle) : this() 
	{
		this.angle = angle;
	}
}
