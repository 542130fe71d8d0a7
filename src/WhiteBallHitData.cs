/*
 * Cue-ball hit holding a horizontal direction, a spin and a magnitude, with force and torque
 * derived each time they are read. The speed booster scales magnitude by 1.2 inside its getter, so
 * force and torque pick up the boost as well.
 */
using JsonFx.Json;
using UnityEngine;

public class WhiteBallHitData 
{
	const float maxForce = 50.0f;
	const float maxTorque = 100.0f;
	const float boosterEffect = 1.2f;
	
	Vector3 _direction = Vector3.zero;
	public Vector3 spin = Vector3.zero;
	
	float _magnitude;
	
	[JsonIgnore]
	public bool speedBooster;
	
    public WhiteBallHitData () {}

	/// <summary>
	/// Assigns through the property setters, so y is zeroed here too.
	/// </summary>
	public WhiteBallHitData ( Vector3 direction = default(Vector3), float magnitude = 0.0f ) 
	{
		this.direction = direction;
		this.magnitude = magnitude;
	}
	
	/// <summary>
	/// Assignment order does not matter, because the booster factor is applied when magnitude is
	/// read, not when it is set.
	/// </summary>
	public WhiteBallHitData (CueScript playingCue) 
	{
		this.direction = playingCue.hitDirection;
		this.magnitude = playingCue.magnitude;
		this.speedBooster = playingCue.speedBooster;
	}    
	
	public Vector3 direction
	{
		get { return _direction; }
		set 
		{ 
			_direction = value; 
			_direction.y = 0.0f;
		}
	}	
	
	[JsonIgnore]
	public Vector3 force
	{
		// Example: _magnitude 0.5 with the booster gives magnitude 0.6, so force is direction
		// times 30.
		get { return direction * ( maxForce * magnitude ); }
	}
	
	[JsonIgnore]
	public Vector3 torque
	{
		// Example: spin (0, 1, 0) at magnitude 1 gives torque (100, 0, 0).
		get { return new Vector3(spin.y ,-spin.x ,0) * magnitude * maxTorque; }
	}

	public float magnitude
	{
		get { return _magnitude * (speedBooster ? boosterEffect : 1.0f); }
		set { _magnitude = value; }
	}
}
