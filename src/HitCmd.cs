/*
 * Shot command carrying a turn id and a position flattened to y = 0.
 */
using UnityEngine;

public class HitCmd : DataClass
{
	public int turnId;
	public Vector3 position;

	public HitCmd ()
	{
		command = ConnectionConsts.HitCmd; 
	}
	
	/// <summary>
	/// A bare new HitCmd() binds to the parameterless overload, so turnId stays 0 there; the -1
	/// default applies only when arguments are passed.
	/// </summary>
	public HitCmd ( int turnId = -1, Vector3 position = default(Vector3) ) 
	{
		command = ConnectionConsts.HitCmd; 
		
		this.turnId = turnId;
		
		position.y = 0;
		
		this.position = position;
	}
}
