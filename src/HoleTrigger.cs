/*
 * Pocket trigger: a ball entering it is slowed, pushed down and tagged with this pocket's id.
 * Clicking the pocket while its CallOnLastPocket marker is shown dispatches PocketSelected with
 * that id.
 */
using UnityEngine;

public class HoleTrigger : MonoBase
{
	public static string PocketSelectedEvent = "PocketSelected";
	
	public int holeId;
    public GameObject callOnLastPocket;
    
	private void Awake ()
	{
		// Reads the characters after the first 11 of the name, so an object named HoleTrigger3
		// gets id 3.
		holeId = int.Parse(name.Substring(11));
        callOnLastPocket = GameObject.Find("CallOnLastPocket" + holeId);
	}
	
	private void Update() {
		checkMouseInteraction();
	}
	
	private void OnTriggerEnter(Collider collisionInfo) {
		if (collisionInfo.gameObject.layer == 8 ||
				collisionInfo.gameObject.layer == 11 ||
				collisionInfo.gameObject.layer == 9 ||
				collisionInfo.gameObject.layer == 15) {
			BallBase ball = collisionInfo.gameObject.GetComponent<BallBase>();
			
			// Sets speed to exactly 2 whatever it was, 10 or 0.5; a ball at rest stays at rest.
			ball.rigidbody.velocity = ball.rigidbody.velocity.normalized * 2f;
			ball.rigidbody.angularVelocity = ball.rigidbody.angularVelocity.normalized  * 2f;
			ball.rigidbody.AddForce(Vector3.down * 3f, ForceMode.Impulse); 
			
			ball.inHoleId = holeId;
			
			Log.p(new object[]{"HoleTrigger ball inHole", ball.ballId});
		}
	}
	
	public void pushTowardsHole(GameObject go)
	{
		Vector3 moveDirection = transform.position - go.transform.position;
		go.rigidbody.AddForce(moveDirection.normalized * 2f, ForceMode.Impulse);
	}
	
	
	override protected void OnMouseUp()
	{
		if (callOnLastPocket.activeSelf)
		{
			CustomEvent e = new CustomEvent(PocketSelectedEvent);
			e.arguments["holeId"] = holeId;
			dispatchEvent(e);
		}
	}
	
	public void setActiveLastPocketSelection(bool active)
	{
		callOnLastPocket.SetActive(active);
	}
}
