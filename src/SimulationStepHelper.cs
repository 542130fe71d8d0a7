/*
 * Tracks which simulator balls lie near the white ball's path for the duration of a simulated hit.
 * startHit sweeps a sphere along the shot and lists the balls it finds. Until StopHelping clears
 * that list, Update raises each listed ball's collision count every frame, which keeps them at
 * their finest sampling step. Start must run before startHit, because startHit relies on the table
 * and layer mask that Start sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimulationStepHelper : MonoBase
{
	private const float minRadius = 2;
	private const float maxRadius = 3;
	
	private int layerMask;
	
	SimulatorTable simulatorTable;
	CueLine cueLine;
	
	List<BallScriptSimulator> colliderBalls;
	
	void Start()
	{
		simulatorTable = gameObject.GetComponent<SimulatorTable>();
		layerMask = ( 1 << LayerMask.NameToLayer("SimulatorBalls") | 1 << LayerMask.NameToLayer("SimulatorWhiteBall"));
		
	}
	
	void Update()
	{
		if (colliderBalls != null)
		{
			foreach (BallScriptSimulator b in colliderBalls)
			{
				b.collisionCountPerUpdate++;
			}
		}
	}
	
	/// <summary>
	/// Lists the simulator balls in a band along the shot, wider for a harder shot.
	/// </summary>
	public void startHit(WhiteBallHitData hit)
	{
		colliderBalls = new List<BallScriptSimulator>();
		Vector3 origin = simulatorTable.Balls[0].transform.position;
		// Lerp clamps the magnitude to the range 0 to 1, so a shot of magnitude 0.5 sweeps a
		// radius of 2.5.
		float radius = Mathf.Lerp(minRadius, maxRadius, hit.magnitude);
		foreach (RaycastHit hitInfo in Physics.SphereCastAll(new Ray(origin, hit.direction), radius, Mathf.Infinity, layerMask))
		{
			BallScriptSimulator ball = hitInfo.collider.GetComponent<BallScriptSimulator>();
			if (ball != null)
				colliderBalls.Add(ball);
		}
	}

	public void StopHelping()
	{
		colliderBalls = null;
	}
}
