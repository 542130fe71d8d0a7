/*
 * Holds one snapshot of a ball's rigidbody at a given physics count, with position and velocity
 * flattened onto the table. WriteTo treats zero vectors and inHole of -1 as "leave unchanged", so
 * a default instance changes nothing.
 */
using UnityEngine;

public class MovementData
{
	public int count;
	
	public Vector3 position = Vector3.zero;
	public Vector3 velocity = Vector3.zero;
	public Vector3 angularVelocity = Vector3.zero;
	
	public int inHole = -1;// 0 or 1, other value for not changed type
	
	public MovementData(){}
	
	public MovementData(BallBase ballBase)
	{
		ReadFrom(ballBase);
	}
	
	public MovementData(BallBase ballBase, int count)
	{
		ReadFrom(ballBase, count);
	}
	
	public bool isEqual(MovementData o)
	{
		// Only position and velocity are compared; count, angular velocity and the hole flag are
		// ignored.
		return position == o.position && velocity == o.velocity;
	}
	
	public void ReadFrom(BallBase ballBase, int _count, bool _inHole = false) 
	{
		ReadFrom(ballBase);
		count = _count;
		// Passing false leaves inHole as it was rather than setting 0.
		if (_inHole) inHole = 1;
	}
	
	public void ReadFrom(BallBase ballBase)
	{
		position = ballBase.rigidbody.position;
		position.y = 0;
		velocity = ballBase.rigidbody.velocity;
		velocity.y = 0;
		angularVelocity = ballBase.rigidbody.angularVelocity;
	}
	
	public void WriteTo(BallBase ballBase)
	{
		if (position != Vector3.zero)
		{
			// The recorded y was zeroed, so the ball keeps its current height.
			position.y = ballBase.rigidbody.position.y;
			ballBase.rigidbody.position = position;
		}
		if (velocity != Vector3.zero)
		{
			velocity.y = 0;
			ballBase.rigidbody.velocity = velocity;
		}
		if (angularVelocity != Vector3.zero)
		{
			ballBase.rigidbody.angularVelocity = angularVelocity;
		}
		if (inHole != -1)
		{
			ballBase.inHole = (inHole == 1) ? true : false;
		}
	}
}
