/*
 * Ball that replays a queue of movement frames and mirrors its position and scale onto a separate
 * effects object. Each frame is applied in FixedUpdate once the step count reaches the frame's
 * count. Entering a hole releases the constraints, drops the ball to a fixed height, plays the pot
 * sound and starts a falling animation. Update then shrinks and greys the ball by its height.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallScript : BallBase
{
	private BallMovementData movements;
	
	
	public GameObject ballEffects;
	private SpriteRenderer ballLens;
	
	private bool animateFalling = false;
	private bool syncError;
	private List<int> oldMovementFixedUpdateCount = new List<int>();
	private List<float> oldFixedUpdateCount = new List<float>();
	private List<int> oldFixedUpdateCountInt = new List<int>();
	
	private const float MIN_FALL_Y = 0.232f;
	
	private static Vector3 MIN_LOCAL_SCALE = new Vector3(0.9f, 0.9f, 0.9f);

	private void Awake() {
		ballEffects = NGUITools.AddChild(GameObject.Find("Game"), DisplayManager.GetPrefab("prefab/Ball2DEffects", false));
		ballLens = ballEffects.transform.FindChild("BallLens").GetComponent<SpriteRenderer>();
		
		base.Awake();
	}
	
	private void OnEnable() {
		ballEffects.SetActive(true);
	}
	
	private void OnDisable() {
		if(!gameObject.activeSelf) { //prevent falling ball lens bug
			ballEffects.SetActive(false);
		}
		ballEffects.transform.position = transform.position;
		ballEffects.transform.localScale = transform.localScale;
	}
	
	/// <summary>
	/// Only the setter is overridden. Entering a hole writes _inHole directly and skips the base
	/// setter. Leaving a hole restores scale and interactivity before the base clears the hole id.
	/// </summary>
	public override bool inHole {
		set {
			AnimateFalling = value;
			if(!inHole && value) {
				rigidbody.constraints = 0;
				transform.position = VectorUtil.set(transform.position, 1.77f, float.MaxValue, float.MaxValue);
				_inHole = value;
				SoundManager.instance.playballPot();
			} else {
				if(!value) {
					transform.localScale = BallBase.DEFAULT_LOCAL_SCALE;
					interactive = true;
				}
				renderer.material.color = Color.white;
				base.inHole = value;
			}
		}
	}
	
	/// <summary>
	/// The event fires only on a move into a hole. base.inHoleId then sets inHole through the
	/// overridden setter, which starts the fall.
	/// </summary>
	public override int inHoleId {
		set {
			if(!inHole && value > -1) {
				dispatchEvent(new BallInHoleEvet(new BallInHoleData(this.ballId, value)));
			}
			base.inHoleId = value;
		}
	}

	public void simulate(BallMovementData movementSimulation) {
		// Movement frames are applied in FixedUpdate once this ball's FixedUpdateCount reaches
		// their count.
		movements.AddRange(movementSimulation);
		if(movementSimulation.Count > 0) {
	 		MovementData lastMovement = movementSimulation.Get(movementSimulation.Count-1);
			// A last frame older than the current count arrives late, so it is logged.
			if(lastMovement.count < FixedUpdateCount) {
				Log.p(new object[] { "collision count:"+lastMovement.count +" "+FixedUpdateCount+" "+name});
			}
		}
	}
	
	protected void FixedUpdate() {
		if(inHole) {
			return;
		}
		if(Table.playPhase != PlayPhase.NOT_PLAYING) {
			
			// Frames due by now are applied in order, so a late or repeated count cannot block the rest.
			while(movements.Count > 0 && movements.Get(0).count <= FixedUpdateCount) {
				MovementData movement = movements.Get(0);
				movement.WriteTo(this);
				movements.RemoveAt(0);
			}
		
			// The increment goes through the scaled setter, so with a step half the default the
			// count grows 0.5 per step and frames stay on the default-step timeline.
			FixedUpdateCount++;
			base.FixedUpdate();
		}
	}
	
	protected void Update() {
		base.Update();

		ballEffects.transform.position = transform.position;
		if(animateFalling) {
			// Height maps from MIN_FALL_Y to BALL_Y onto 0..1. For example, y = 1.07 gives about
			// 0.5, halfway between 0.9 and the default scale. Values outside the range give full
			// scale.
			float factor = (transform.position.y - MIN_FALL_Y)/(BALL_Y - MIN_FALL_Y);
			factor = 0 > factor || factor > 1 ? 1 : factor;
			transform.localScale = Vector3.Lerp(MIN_LOCAL_SCALE, DEFAULT_LOCAL_SCALE, factor);
			ballEffects.transform.localScale = transform.localScale;
			renderer.material.color = Color.Lerp(Color.grey, Color.white, transform.localScale.x);
		}
	}
	
	public bool AnimateFalling {
		set {
			if(animateFalling && !value) {
				Vector3 defaultScale = Vector3.one*BallBase.BALL_DEFAULT_SCALE;
				ballEffects.transform.localScale = defaultScale;
				transform.localScale = defaultScale;
				renderer.material.color = Color.white;
			}
			animateFalling = value;
		}
	}
	
	protected override void OnCollisionEnter(Collision collisionInfo) {
		base.OnCollisionEnter(collisionInfo);
		if(!inHole) {
			GameObject other = collisionInfo.collider.gameObject;
			BallScript ball = other.GetComponent<BallScript>();
			if(ball != null) {
				if(ball.Collisions.Count == 0 || ball.Collisions[ball.Collisions.Count -1] != this) {
					// A combined speed of 2.5 gives volume 0.5. Band hits use speed over 3
					// instead, and both are capped at 1.
					float volume = Mathf.Min((rigidbody.velocity + ball.rigidbody.velocity).magnitude/5, 1);
					SoundManager.instance.playballsCollide(volume);
				}
			} else {
				float volume = Mathf.Min(rigidbody.velocity.magnitude/3, 1);
				SoundManager.instance.playballCollideBand(volume);
			}
		}
	}
	
	/// <summary>
	/// The count is reset through the setter's non-positive branch. simulate appends to the queue
	/// created here.
	/// </summary>
	public override void resetForSimulation() {
		FixedUpdateCount = 0;
		syncError = false;
		this.movements = new BallMovementData(ballId);
		base.resetForSimulation();
	}
	
	/// <summary>
	/// Rotates in the x-z plane by angle degrees and keeps y; (1,0,0) rotated by 90 becomes
	/// (0,0,1).
	/// </summary>
	private Vector3 RotateVector2D (Vector3 oldDirection,  float angle) 
	{
	     float newX = Mathf.Cos(angle * Mathf.Deg2Rad) *  oldDirection.x - Mathf.Sin(angle * Mathf.Deg2Rad) *  oldDirection.z;
	     float newZ = Mathf.Sin(angle * Mathf.Deg2Rad) *  oldDirection.x + Mathf.Cos(angle * Mathf.Deg2Rad) *  oldDirection.z;
	     float newY = oldDirection.y;
	     
	     return new Vector3(newX,  newY,  newZ);
	}

	public override Vector3 position {
		get {
			return base.position;
		}
		set {
			this.ballEffects.transform.position = value;
			base.position = value;
		}
	}
	
}
