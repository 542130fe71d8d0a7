/*
 * Hands each ball that hits the collider under a pocket, on layer 8 or 11, to the pot ball holder,
 * first switching off its falling animation.
 */
using UnityEngine;

public class UnderHoleTrigger : MonoBehaviour {
	private PotBallHolder ballHolder;

	void Awake(){
		ballHolder = GameObject.Find("PotBallHolder").GetComponent<PotBallHolder>();
	}

	void OnCollisionEnter(Collision collisionInfo){
        if (collisionInfo.gameObject.layer == 8
            || collisionInfo.gameObject.layer == 11){
			if(ballHolder != null){
				BallScript ball = collisionInfo.gameObject.GetComponent<BallScript>();
				ball.AnimateFalling = false;
				ballHolder.Add(ball);
				Log.p("UnderHoleTrigger ball added to ballHolder", ball.ballId);
			}
		}
	}
}
