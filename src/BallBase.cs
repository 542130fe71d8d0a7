/*
 * Physics ball that tracks its hole state, a fixed-step count measured in default-step units, and
 * a sleep state worked out from rigidbody speeds each fixed step. A moving ball that slows below a
 * loose threshold gets rising drag until it passes a tight threshold and is stopped.
 * resetForSimulation must run before any collision is recorded, because it creates the collision
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BallBase : MonoBase
{
	public static float BALL_DEFAULT_SCALE = 1.0f;		
	public static float DefaultFixedDeltaTime;
	public static float FastFixedDeltaTime;
	public static float MaxVelocityForFastFixedDeltaTime = 40f;
	public static float MaxAngularVelocityForFastFixedDeltaTime = MaxVelocityForFastFixedDeltaTime * 3;
	public static float BALL_Y = 1.9075f;
	public static float RADIUS = 3.135001f/10.0f;
	public static float DIAMETER = RADIUS*2.0f;
	private static float _FastFixedUpdateFactor = FastFixedUpdateFactorOpening;
	public static float FastFixedUpdateFactorOpening = 2f;
	public static float FastFixedUpdateFactorMax = 60f;
	public static float DefaultBallDrag = 0.3f;
	public static float DefaultBallAngularDrag = 0.5f;
	public static float MaxBallDrag = 40f;
	public static float MaxBallAngularDrag = 20f;
	
	/// <summary>
	/// Stored through FastFixedDeltaTime: setting 2 with a default step of 0.02 stores 0.01, and
	/// reading divides the two back into 2.
	/// </summary>
	public static float FastFixedUpdateFactor {
		get {
			return DefaultFixedDeltaTime / FastFixedDeltaTime;
		}
		set {
			FastFixedDeltaTime = DefaultFixedDeltaTime / value;
		}
	}
	
	public int ballId = -1;
	public float fixedUpdateCount = 0;
	
	/// <summary>
	/// Ids above 8 map to 1, ids 1 to 7 map to -1, and 0, 8 or any negative id map to 0 before the
	/// cast.
	/// </summary>
	public static BallType BallTypeOf(int _ballId) {
		return (BallType) (_ballId - 8 > 0 ? 1 : 0 < _ballId && _ballId < 8 ? -1 : 0);
	}
	
	public BallType type {
		get {
			return BallTypeOf(ballId);
		}
	}
	
	/// <summary>
	/// A positive assignment adds the difference scaled by the current step over the default step,
	/// so with a step half the default an increment of 1 adds 0.5. Zero or negative values are
	/// stored as they are, which is how a reset to 0 works.
	/// </summary>
	public int FixedUpdateCount {
		get {
			return Mathf.FloorToInt(fixedUpdateCount);
		}
		set {
			if(value > 0) {
				int diff = value - FixedUpdateCount;
				this.fixedUpdateCount += diff * Time.fixedDeltaTime / DefaultFixedDeltaTime;
			} else {
				this.fixedUpdateCount = value;
			}
		}
	}
	public static Vector3 DEFAULT_LOCAL_SCALE;
	protected RigidbodyConstraints defaultConstraints;
	protected List<GameObject> collisions;
	public bool _inHole = false;
	private bool _dragToMax;
	private float _drag;
	public bool _isSleeping = true;
	public virtual bool inHole {
		get {
			return _inHole;
		}
		set {
			if(inHole 
				&& !value 
				&& inHoleId > -1) {
				// _inHole is written before inHoleId is cleared, so the inHoleId setter, which
				// assigns inHole again, sees the ball already out of the hole and does not
				// recurse.
				_inHole = value;
				inHoleId = -1;
			}
			_inHole = value;
		}
	}
	
	public int _inHoleId = -1;
	public virtual int inHoleId {
		get {
			return _inHoleId;
		}
		set {
			_inHoleId = value;
			inHole = value != -1;
		}
	}
	
	
	/// <summary>
	/// Acts only on a change. Turning off freezes the body, disables gravity, collisions, the
	/// collider and this component, and stops the ball. Turning on restores the constraints
	/// captured in Awake and the shared default scale.
	/// </summary>
	public virtual bool interactive {
		get {
			return collider.enabled;
		}
		set {
			if(interactive != value) {
				rigidbody.constraints = value ? defaultConstraints : RigidbodyConstraints.FreezeAll;
				rigidbody.detectCollisions = rigidbody.useGravity = value;
				collider.enabled = value;
				enabled = value;
				if(value) {
					transform.localScale = DEFAULT_LOCAL_SCALE;
				} else {
					Stop();
				}
			}
		}
	}
	
	public List<GameObject> Collisions {
		get {
			return collisions;
		}
	}
	
	/// <summary>
	/// Everything after the first four characters of the object name must parse as an int, or
	/// int.Parse throws. Every ball that wakes overwrites the shared statics.
	/// </summary>
	protected void Awake() {
		ballId = int.Parse(name.Substring(4));
		this.defaultConstraints = rigidbody.constraints;
		DEFAULT_LOCAL_SCALE = this.transform.localScale;
		BallBase.DefaultFixedDeltaTime = Time.fixedDeltaTime;
		BallBase.FastFixedUpdateFactor = FastFixedUpdateFactorOpening;
	}
	
	/// <summary>
	/// The first steps after a reset are skipped. While the ramp is on, drag rises 0.001 per step
	/// and reaches full drag after 1000 steps.
	/// </summary>
	protected void FixedUpdate() {
		if(this.FixedUpdateCount > 2) {
			checkIsSleeping();
			if(dragToMax) {
				drag += 0.001f;
			}
		}
	}
	
	protected void Update() {
	}
	
	protected virtual void OnCollisionEnter(Collision collisionInfo) {
		if(!inHole) {
			collisions.Add(collisionInfo.collider.gameObject);
			isSleeping = false;
		}
	}
	
	public virtual void resetForSimulation() {
		if(!inHole) {
			Stop();
		}
		this.collisions = new List<GameObject>();
		_isSleeping = true;
		this.dragToMax = false;
	}
	
	public virtual BallPositionData PositionData {
		get {
			return new BallPositionData(this);
		}
		set {
			if(value.ballId == ballId) {
				transform.position = new Vector3(value.x, BALL_Y, value.z);
			}
		}
	}
	
	public virtual BallInHoleData ToBallInHoleData() {
		return new BallInHoleData(ballId, this.inHoleId);
	}
	
	protected virtual bool dragToMax {
		get {
			return _dragToMax;
		}
		set {
			if(!value) {
				drag = 0;
			}
			_dragToMax = value;
		}
	}

	public float drag {
		get {
			return _drag;
		}
		
		set {
			_drag = value;

			_drag = _drag < 0 ? 0 : _drag;
			
			// Drag 0 gives the default values and 1 gives the maxima, with no upper clamp; 0.5
			// gives 0.3 + 39.7 × 0.5 = 20.15 linear drag and 10.25 angular drag.
			rigidbody.drag = DefaultBallDrag + (MaxBallDrag - DefaultBallDrag) * _drag;
			rigidbody.angularDrag = DefaultBallAngularDrag + (MaxBallAngularDrag - DefaultBallAngularDrag) * _drag;
		}
	}
	
	public bool isSleeping {
		get {
			return _isSleeping;
		}
		set {
			if(!value) {
				this.dragToMax = false;
			}
			_isSleeping = value;
		}
	}
	
	/// <summary>
	/// Two thresholds are used. Below 1 on both speeds, a moving ball starts the drag ramp. Only
	/// below 0.0001 linear and 0.001 angular does it count as asleep.
	/// </summary>
	public void checkIsSleeping() {
			bool sleeping = rigidbody.velocity.magnitude <= 1.0f && rigidbody.angularVelocity.magnitude <= 1.0f;
			if(!_isSleeping && sleeping) {
				this.dragToMax = true;
			}
			sleeping = rigidbody.velocity.magnitude <= 0.0001f && rigidbody.angularVelocity.magnitude <= 0.001f;
		if(_isSleeping && !sleeping) {
			OnStartMove();
		} else if(!_isSleeping && sleeping) {
			OnStartSleep();
		}
		_isSleeping = sleeping;
	}
	
	protected virtual void OnStartMove() {
	}
	protected virtual void OnStartSleep() {
		if(!inHole) {
			Stop();
		}
		this.dragToMax = false;
	}
	
	public void Stop() {
		this.rigidbody.velocity = Vector3.zero;
		this.rigidbody.angularVelocity = Vector3.zero;
		this._isSleeping = true;
		this.dragToMax = false;
	}
	
	public virtual Vector3 position {
		get {
			return transform.position;
		}
		set {
			transform.position = value;
		}
	}
	
	public override string ToString ()
	{
		return string.Format ("[ballId={0}, FixedUpdateCount={1}, inHole={2}, interactive={3}, position={4}, drag={5}, isSleeping={6}, velocity:{7}, angularVelocity:{8}]", ballId, FixedUpdateCount, inHole, interactive, position, drag, isSleeping, rigidbody.velocity, rigidbody.angularVelocity);
	}

}
