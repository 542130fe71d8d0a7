using UnityEngine;

/// <summary>
/// Cue aim update. The parameterless constructor exists so the deserializer can still set the
/// command id.
/// </summary>
public class CueMoveCmd : DataClass
{
	public float angle;
	
	public CueMoveCmd ()
	{
		command = 5006;
	}
	public CueMoveCmd (float angle) : this() 
	{
		this.angle = angle;
	}
}
