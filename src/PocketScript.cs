/*
 * A ball striking the pocket body gets the same slowing and downward push as in HoleTrigger, then
 * is pushed toward the trigger with the same number.
 */
using UnityEngine;

public class PocketScript : MonoBase {
	
	private HoleTrigger holeTrigger;
	
	private void Awake()
	{
		// Only the name's last character is used, so pocket numbers are a single digit.
		string holeNumber = name.Substring(name.Length - 1);
		holeTrigger = GameObject.Find("HoleTrigger" + holeNumber).GetComponent<HoleTrigger>();
	}
	
	private void OnCollisionEnter(Collision collisionInfo) {
		if (collisionInfo.gameObject.layer == 8 || 
				collisionInfo.gameObject.layer == 11 ||
				collisionInfo.gameObject.layer == 9 ||
				collisionInfo.gameObject.layer == 15) {		
			BallBase ball = collisionInfo.gameObject.GetComponent<BallBase>();
			
			ball.rigidbody.velocity = ball.rigidbody.velocity.normalized * 2f;
			ball.rigidbody.angularVelocity = ball.rigidbody.angularVelocity.normalized  * 2f;
			ball.rigidbody.AddForce(Vector3.down * 3f, ForceMode.Impulse);
			
			holeTrigger.pushTowardsHole(ball.gameObject);		
		}
	}
}
