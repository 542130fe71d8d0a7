/*
 * Passes each collision with a BallBase to ballStopped, if one is assigned; other colliders are
 * ignored.
 */
using UnityEngine;

public class BallStopperCubeScript : MonoBase
{
	public delegate void BallStoppedDelagate(BallBase ball);
	
	public BallStoppedDelagate ballStopped;
	
	void OnCollisionEnter(Collision collisionInfo) {
		GameObject other = collisionInfo.gameObject;
		BallBase ball = other.GetComponent<BallBase>();
		if(ball != null && ballStopped != null) {
			ballStopped(ball);
		}
	}
}
