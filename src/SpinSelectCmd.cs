/*
 * Spin choice sent as a Vector3; the spin constructor chains the default one to set the command
 * code.
 */
using UnityEngine;
using JsonFx.Json;

public class SpinSelectCmd : DataClass 
{
	public Vector3 spin;


	public SpinSelectCmd ()
	{
		command = ConnectionConsts.SpinSelectCmd;
	}

	public SpinSelectCmd ( Vector3 spin ) : this() 
	{
		this.spin = spin;
	}
}
