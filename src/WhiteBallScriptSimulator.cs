/*
 * Simulator version of the cue ball. It casts against the simulator ball layer and always prepares
 * the stepped hit. While a shot is being tracked, leaving any contact other than the table plane
 * records its own state, plus the other ball's state if that ball is a simulator ball.
 */
using UnityEngine;

public class WhiteBallScriptSimulator : WhiteBallScript {
	protected override void Awake(){
		BallBase.BALL_DEFAULT_SCALE = transform.localScale.x;
		layerMask = (1<<LayerMask.NameToLayer("SimulatorBalls") | 1<<LayerMask.NameToLayer("Table"));
	}
	
	protected override void OnCollisionExit(Collision collisionInfo){
		if(collisionInfo.gameObject.layer != LayerMask.NameToLayer("TablePlane")){
			if(countFromhitStarted == -2 || countFromhitStarted > 0){
				GetComponent<BallScriptSimulator>().addBallStateToSimulation();
				BallScriptSimulator ballScript = collisionInfo.gameObject.GetComponent<BallScriptSimulator>();
				if(ballScript != null){
					ballScript.addBallStateToSimulation();
				} else {
					Log.p("WhiteBallScriptSimulator OnCollisionEnter :", collisionInfo.gameObject.name);
				}
			}
		}
		base.OnCollisionExit(collisionInfo);			
	}

	public override void hit(WhiteBallHitData hit){
		rigidbody.AddForce(hit.force,ForceMode.VelocityChange);
		GetComponent<BallBase>().isSleeping = false;
		prepareWhiteBallHitPrefs(hit);
	}
}
