/*
 * Applies a cue hit to the cue ball and, in offline play, shortens the physics step while the ball
 * travels. Each fixed update, a sphere cast looks one step ahead; on a hit, Time.fixedDeltaTime is
 * set so the next step ends at the contact point, and the spin torque is applied at that first
 * contact. countFromhitStarted counts fixed updates since the hit, with -1 meaning idle and -2
 * meaning the step has been capped.
 */
using UnityEngine;

public class WhiteBallScript : MonoBase {
	protected LayerMask layerMask;
	protected int countFromhitStarted = -1;
	
	private Vector3 torqueToAdd = Vector3.zero;
	private Vector3 initialVelocity = Vector3.zero;
	
	protected virtual void Awake(){
		BallBase.BALL_DEFAULT_SCALE = transform.localScale.x;
		layerMask = (1<<LayerMask.NameToLayer("Balls") | 1<<LayerMask.NameToLayer("Table"));
		
	}

	protected virtual void OnCollisionExit(Collision collisionInfo){
		if(collisionInfo.gameObject.layer != LayerMask.NameToLayer("TablePlane")){
			countFromhitStarted = -1;
			enabled = false;
		}
	}
	
	protected virtual void OnCollisionEnter(Collision collisionInfo){
		Time.fixedDeltaTime = BallBase.DefaultFixedDeltaTime;
	}
	
	public virtual void hit(WhiteBallHitData hit){
		rigidbody.AddForce(hit.force,ForceMode.VelocityChange);
		GetComponent<BallBase>().isSleeping = false;
		if(Game.isOfflineGame)
			prepareWhiteBallHitPrefs(hit);
		else {
			countFromhitStarted = -1;
			enabled = false;
		}
	}
	
	protected void prepareWhiteBallHitPrefs(WhiteBallHitData hit){
		torqueToAdd = hit.torque;
		
		// The spin is rotated by the signed angle between the shot direction and forward; a shot
		// along +x gives 90 and one along -x gives -90.
		float angle = Vector3.Angle(hit.direction, Vector3.forward);
		angle *= Mathf.Sign(hit.direction.x);
		torqueToAdd = torqueToAdd.rotateAround(Vector3.zero, angle);
		
		Time.fixedDeltaTime = BallBase.FastFixedDeltaTime;
		countFromhitStarted = 0;
		enabled = true;
		initialVelocity = hit.force;
	}
	
	protected void FixedUpdate() {
		if(BallBase.FastFixedUpdateFactor != BallBase.FastFixedUpdateFactorOpening){
			if(countFromhitStarted > -1)
				countFromhitStarted++;
			if(countFromhitStarted > 0){					
				float collisionDistance = getCollisionDistance(distancePerFixedUpdate);
				if(collisionDistance > 0){
					if(torqueToAdd != Vector3.zero){
						rigidbody.AddTorque(torqueToAdd,ForceMode.VelocityChange);
						torqueToAdd = Vector3.zero;
					}
					// The step time becomes contact distance over speed, so 0.2 units at 4 units
					// per second gives 0.05 seconds.
					distancePerFixedUpdate = collisionDistance;
					if(BallBase.FastFixedUpdateFactor > BallBase.FastFixedUpdateFactorMax) {
						BallBase.FastFixedUpdateFactor = BallBase.FastFixedUpdateFactorMax;
						Time.fixedDeltaTime = BallBase.FastFixedDeltaTime;
						countFromhitStarted = -2;
					}
				}
				else 
					collisionDistance = 0.5f;
			}
		}
	}
	
	private float getCollisionDistance(float rayDistance){
		Vector3 moveDirection = velocity.normalized;
		Ray ray = new Ray(transform.position, moveDirection);
		RaycastHit hit = new RaycastHit();
		if(Physics.SphereCast(ray, BallBase.RADIUS, out hit, rayDistance, layerMask)){
			return hit.distance;
		}
		return 0;
	}
	
	public float distancePerFixedUpdate {
		set {
			Time.fixedDeltaTime = value / velocity.magnitude; 
		}
		get { return velocity.magnitude * Time.fixedDeltaTime; }
	}
	
	protected Vector3 velocity {
		// On the first counted update, the stored hit force is doubled and used in place of the
		// rigidbody's velocity.
		get{ return (countFromhitStarted == 1) ? initialVelocity * 2 : rigidbody.velocity; }
	}
}
