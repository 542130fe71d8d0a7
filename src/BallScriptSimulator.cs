/*
 * Records a simulated ball's rigidbody states into a BallMovementData while SimulatorTable runs a
 * shot. Samples are taken at an adaptive interval: frames with collisions sample every 3 physics
 * steps, and quiet frames stretch the interval toward 60. Collision exits and falling asleep also
 * add a sample. Dropping into a hole records a final sample flagged as in-hole, dispatches
 * BallInHoleEvet and parks the ball away from the table. SimulatorTable reads Movements and calls
 * clearMovements between batches.
 */
using UnityEngine;

public class BallScriptSimulator : BallBase
{
	public override bool inHole
	{
		set
		{
			interactive = !value;
			
			// inHole here still returns the old value, because base.inHole is updated only at the
			// end, so the ball moves only when the state actually flips.
			if (!inHole && value)
			{
				transform.position = afterInHolePositions;
			}
			else if (inHole && !value)
			{
				transform.position = VectorUtil.set(Vector3.zero, BALL_Y, float.MaxValue, float.MaxValue);
			}
			
			base.inHole = value;
		}
	}
	
	public override int inHoleId
	{
		set
		{
			// Fires only when a ball not yet in a hole gets a real hole id; the sample is stamped
			// with the current FixedUpdateCount and inHole set to 1.
			if (!inHole && value > -1)
			{
				MovementData movement = new MovementData();
				movement.ReadFrom(this, FixedUpdateCount, true);
				
				movements.Add(movement);
				dispatchEvent(new BallInHoleEvet(new BallInHoleData(ballId, value)));
			}
			base.inHoleId = value;
		}
	}
	
	static Vector3 afterInHolePositions = new Vector3(3,3,7);
	int fixedUpdateStep;
	int minStep = 3;
	int maxStep = 60;
	int maxCollision = 10;
	BallMovementData movements;
	LayerMask layerMask;
	
	public int collisionCountPerUpdate;
	int updateCount;
	
	static string ArrayToString(MovementData[] arr)
	{
		string s = string.Empty;
		foreach (MovementData md in arr)
		{
			if (md.position == Vector3.zero)
				break;
			
			s += md.ToString() + ",";
		}
		
		return s;
	}
	
	void Awake()
	{
		// The object name must be "SBall" followed by a number, since the first five characters
		// are dropped: "SBall7" gives ballId 7.
		ballId = int.Parse(name.Substring(5));
		
		// Limits the dragToMax probe to hole triggers and the table surface.
		layerMask = (1 << LayerMask.NameToLayer("HoleTrigger")) | (1 << LayerMask.NameToLayer("TablePlane"));
		resetForSimulation();
	}

	protected void Update()
	{
		base.Update();
		
		// collision occured in this fixed update step
		fixedUpdateStep *= 3;
		// Starting from 10 after a reset, quiet frames give 30, then 90 capped to 60; a collision
		// resets it to 3, which then grows to 9, 27, 60.
		if (fixedUpdateStep > maxStep)
			fixedUpdateStep = maxStep;
		if (collisionCountPerUpdate > 0)
		{
			fixedUpdateStep = minStep;
		}
		// Counts added by SimulationStepHelper for balls near the shot also take effect here when
		// they arrive before this reset.
		collisionCountPerUpdate = 0;
	}
	
	protected void OnCollisionEnter(Collision collisionInfo)
	{
		collisionCountPerUpdate++;
		base.OnCollisionEnter(collisionInfo);
	}
	
	protected void OnCollisionExit(Collision collisionInfo)
	{
		// in this case, there should be no collision on next frame, so add this case
		addBallStateToSimulation();
	}
	
	Vector3 lastVelocity = Vector3.zero;
	
	protected void FixedUpdate()
	{
		if (inHole)
			return;
		
		if (SimulatorTable.simulationPhase != SimulationPhase.NOT_PLAYING)
		{
			// fixedUpdateStep stays between 3 and 60, so the modulo never divides by zero.
			if (FixedUpdateCount % fixedUpdateStep == 0 && !isSleeping)
			{
				addBallStateToSimulation();
			}
			
			FixedUpdateCount++;
			
			base.FixedUpdate();
		}
	}
	
	public BallMovementData Movements
	{
		get
		{
			return movements;
		}
	}
	
	public void addBallStateToSimulation()
	{
		if (movements == null)
		{
			Log.w("addBallStateToSimulation movements null", name);
		}
		
		// Keeps one sample per physics count. A sample is added only when the horizontal velocity
		// has changed since the last check; an unchanged velocity under drag stops the ball
		// instead.
		if (movements.Find(FixedUpdateCount) == null) 
		{
			if (lastVelocity.x != rigidbody.velocity.x || lastVelocity.z != rigidbody.velocity.z)
			{
				movements.Add(new MovementData(this, FixedUpdateCount));
			}
			else
			{
				if (drag > 0)
				{
					Stop();
				}
			}
			lastVelocity = rigidbody.velocity;
		}
	}
	
	protected override void OnStartSleep()
	{
		base.OnStartSleep();
		addBallStateToSimulation();
	}
	
	override protected bool dragToMax
	{
		set
		{
			// When dragToMax switches on, probe 0.3 radius ahead along the velocity with a ray
			// downward of length 0.4; over a hole trigger, the trigger pulls the ball in and
			// base.dragToMax is left unchanged.
			if (!dragToMax && value)
			{
				Vector3 next = position + rigidbody.velocity.normalized * 0.3f * RADIUS;
				next.y = next.y;
				
				RaycastHit hit = new RaycastHit();
				if (Physics.Raycast(next, Vector3.down, out hit, 0.4f, layerMask.value) &&
					hit.collider.gameObject.layer == LayerMask.NameToLayer("HoleTrigger"))
				{
					HoleTrigger holeTrigger = hit.collider.gameObject.GetComponent<HoleTrigger>();
					holeTrigger.pushTowardsHole(gameObject);
				}
				else
				{
					base.dragToMax = value;
				}
			}
			else
			{
				base.dragToMax = value;
			}
		}
	}
	
	public override void resetForSimulation()
	{
		clearMovements();
		// The next sampling interval starts at 10 steps, counted from physics step 0.
		fixedUpdateStep = 10;
		FixedUpdateCount = 0;
		collisionCountPerUpdate = 0;
		
		base.resetForSimulation ();
	}
	
	public void clearMovements()
	{
		movements = new BallMovementData(ballId);
	}
}
