/*
 * Moves and turns the cue around the white ball: callers set the aim angle, the pull-back distance
 * and the strike animation. stillCuePosition, the BigCue child's resting position, is refreshed
 * after each turn and on enable, because magnitude pulls the cue back along the line from it to
 * the ball.
 */
using UnityEngine;

public class CueScript : MonoBehaviour {
	private const float animDelay = 0.6f;
	private const float animDuration = 0.4f;
	
	public Sprite[] cueIcons;
	
	public GameObject whiteBall;
	private Vector3 stillCuePosition;
	private float currentAngle;
	private float length = 5;
	private float _magnitude;
	
	private GameObject bigCue;	
	private TweenPosition tweenPosition;
	
	public bool speedBooster;
	
	public Vector3 hitDirection {
		get {
			// Unit vector from the cue toward the white ball; the setter places the cue at ball
			// minus value, so the value's length sets the distance.
			return (transform.position - whiteBall.transform.position).normalized * -1f;
		} set {
			transform.position = whiteBall.transform.position - value;
		}
	}
	public float magnitude {
		get {
			return _magnitude;
		} set {
			Vector3 ballPos = whiteBall.transform.position;
			Vector3 backDirection = (stillCuePosition - ballPos).normalized;
			// Pull-back is three times the value along the rest direction: magnitude 0.5 puts the
			// cue 1.5 units behind the ball.
			Vector3 cuePosition = backDirection * value * 3f;
			cuePosition = cuePosition + ballPos;
			cuePosition = cuePosition.set(ballPos.y,float.MaxValue,float.MaxValue);
			transform.position = cuePosition;
			_magnitude = value;
		}
	}
	
	public void simulateHit(WhiteBallHitData hitData = null)
	{
		if (hitData != null) {
			hitDirection = hitData.direction;
			magnitude = hitData.magnitude;
		}

		Vector3 targetPosition = whiteBall.transform.position;
		// The strike slides the cue onto the ball over 0.4 s, starting after 0.6 s, easing out.
		tweenPosition = TweenPosition.Begin(gameObject, animDuration, targetPosition);
		tweenPosition.method = UITweener.Method.EaseOut;
		tweenPosition.delay = animDelay;
	}
	
	void Awake()
	{
		bigCue = GameObject.Find(name + "/BigCue");
		stillCuePosition = bigCue.transform.position;
	}
	
	void OnEnable()
	{
		// A tween left from an earlier strike is removed so it can't keep moving the cue.
		if (tweenPosition != null)
		{
			tweenPosition.ResetToBeginning();
			tweenPosition.enabled = false;
			Destroy(tweenPosition);
			tweenPosition = null;
		}
		transform.position = whiteBall.transform.position;
		stillCuePosition = bigCue.transform.position;
		speedBooster = false;
	}
	
	void OnDisable()
	{
		if (tweenPosition != null)
		{
			tweenPosition.ResetToBeginning();
			tweenPosition.enabled = false;
			Destroy(tweenPosition);
			tweenPosition = null;
		}
	}
	
	public void rotate(float angle)
	{
		// Takes an absolute heading and turns by its difference from the current yaw; iTween calls
		// it by name with each interpolated value.
		angle -= transform.rotation.eulerAngles.y;
		transform.RotateAround(cueRotationAxis(), Vector3.up, angle);
		stillCuePosition = bigCue.transform.position;
	}
	public void rotateAround(float angle)
	{
		transform.RotateAround(cueRotationAxis(), Vector3.up, angle);
		stillCuePosition = bigCue.transform.position;
	}
	public void animateRotation(float angle)
	{
		// Takes the shorter way round either way, so 350 to 10 turns 20 degrees instead of 340,
		// however many turns currentAngle has gathered.
		while (angle-currentAngle > 180)
			angle-=360;
		while (currentAngle-angle > 180)
			angle+=360;
		iTween.ValueTo(gameObject, iTween.Hash("from",currentAngle, "to",angle, "time",0.5f, "onupdatetarget",gameObject, "onupdate","rotate"));
		// Stored unwrapped, so the next call is compared against the same number of turns.
		currentAngle = angle;
	}
	
	
	
	public void ChangeCueSprite(string cueId)
	{
		// Uses the first sprite whose name equals cueId; with no match the sprite stays as it is.
		foreach (Sprite cueIcon in cueIcons)
		{
			if (cueIcon.name == cueId)
			{
				bigCue.gameObject.GetComponent<SpriteRenderer>().sprite = cueIcon;
			
				break;
			}
		}
	}
	
	private Vector3 cueRotationAxis()
	{
		return whiteBall.transform.localPosition;
	}
}
