/*
 * Turns a mouse press and drag into cue aim and power. On release, it starts the hit when the
 * white ball is at rest and power exceeds the minimum. A press on an NGUI control is ignored.
 * While no drag is in progress, the cue angle is sent every half second if it changed.
 */
using UnityEngine;

public class UserInteraction : MonoBehaviour
{
	public const float maxMovementMagnitude = 3.0f;
	public const float minMovementMagnitude = 0.1f;
	
	public CueScript myCue;
	public GameObject whiteBall;
	private GameObject bigCue;
	
	public const float mouseSensivityForCueMove = 0.5f;
	
	public SpinInteraction spinInteraction;
	public LayerMask layerMask;
	
	private float magnitude;
	
	/// <summary>
	/// Vector3.zero in mouseDownPosition means no press is in progress.
	/// </summary>
	public bool isHitting {
		get {
			return mouseDownPosition != Vector3.zero;
		}
	}
	
	private Vector3 mouseDownPosition = Vector3.zero;
	private Vector3 mouseDownCuePosition = Vector3.zero;
	private float angle;
	private float lastAngle;
	private float lastSentAngle;
	
	public Camera NGUICamera;
	
	protected void Awake() {
		if(instance == null) {
			instance = this;
		}
		bigCue = GameObject.Find(myCue.name + "/BigCue");
		NGUICamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		layerMask = 1<<LayerMask.NameToLayer("NGUI");
	}

	public static UserInteraction instance = null;


	//NOTE: frame rate dependent, do not put in fixed update.
	private void Update() {
		if(Input.GetMouseButtonDown (0)) {
			onMouseDown();
		} else if(Input.GetMouseButtonUp(0)) {
			onMouseUp();
		}
		if(mouseDownPosition != Vector3.zero) {
			angle = getAngle() + 90;
			
			// A lastAngle of 0 marks the first frame after a press. Jumps of 180 degrees or more
			// are skipped as Atan2 wrap-around.
			if(lastAngle != angle && lastAngle != 0 && Mathf.Abs(angle - lastAngle) < 180) {
				myCue.rotateAround((angle - lastAngle) * mouseSensivityForCueMove);
			}
			lastAngle = angle;
			// The pull is how much farther from the cue the mouse is than at the press.
			Vector3 pull = VectorUtil.inputMousePosition - mouseDownCuePosition, press = mouseDownPosition - mouseDownCuePosition;
			pull.y = press.y = 0;
			// A press 1 unit from the cue, dragged out to 2.5 units, gives magnitude 1.5 and power
			// 0.5.
			magnitude = Mathf.Clamp(pull.magnitude - press.magnitude, 0, maxMovementMagnitude);
			myCue.magnitude = spinInteraction.Power = magnitude / maxMovementMagnitude;
		}
	}

	void OnEnable () {
		magnitude = 0;
		InvokeRepeating("sendCueMovementData", 0.5f, 0.5f);
	}

	void OnDisable () {
		reset ();
		CancelInvoke ();
	}
	
	protected void onMouseDown() {
		
		if(isButtonUnderneath()) {
			return;
		}
		mouseDownPosition = VectorUtil.inputMousePosition;
		mouseDownCuePosition = myCue.transform.position;
	}
	
	protected void onMouseUp() {
		// The component disables itself after a hit, and OnDisable then also resets power.
		if(whiteBall.rigidbody != null && whiteBall.rigidbody.IsSleeping() && magnitude > minMovementMagnitude) {
			Game.game.startHit();
			enabled = false;
			CancelInvoke();
		} else {
			magnitude = 0;
			myCue.magnitude = 0;
		}
		
		mouseDownPosition = mouseDownCuePosition = Vector3.zero;
		lastAngle = 0;
	}
	
	public void reset() {
		magnitude = 0;
		spinInteraction.Power = 0;
	}
	
	private float getAngle() {
		Vector2 ballPosition = new Vector2(whiteBall.transform.position.x, whiteBall.transform.position.z);
		Vector2 mousePosition = new Vector2(VectorUtil.inputMousePosition.x, VectorUtil.inputMousePosition.z);
		Vector2 mouseToBall = ballPosition - mousePosition;
		// Atan2 of x over z gives the mouse-to-ball heading in degrees, with 0 along +z; Update
		// adds another 90.
		float rotation = Mathf.Rad2Deg * Mathf.Atan2(mouseToBall.x ,mouseToBall.y);
		rotation += 90;
		return rotation;
	}
	
	private void sendCueMovementData() {
		if(mouseDownPosition == Vector3.zero && lastSentAngle != angle) {
			ConnectionManager.Send(new CueMoveCmd(myCue.transform.eulerAngles.y));
			lastSentAngle = angle;
		}
	}
	
	private bool isButtonUnderneath() {
		Vector3 position = VectorUtil.mousePositionFrom(NGUICamera);
		// The ray starts 0.5 in front of the UI point and runs 10 units along +z on the NGUI
		// layer. Any hit other than TutorialPanelW blocks the press.
		position.z = position.z -0.5f;
		Ray camRay = new Ray(position, Vector3.forward);
		foreach (RaycastHit hit in Physics.RaycastAll(camRay, 10, layerMask))
		{ 
			if (hit.collider.gameObject.GetComponent<Collider>() != null && hit.collider.gameObject.name != "TutorialPanelW")
			{ 
				return true;
			} 
		}
		return false;
	}
}
