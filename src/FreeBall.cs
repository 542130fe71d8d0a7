/*
 * Handles ball in hand: while the hit type is BALL_HAND or OPENING the white ball can be dragged
 * through a separate collider that forwards its mouse events here. Dragging freezes height, hides
 * the cue, makes hole triggers solid and sends the position to the server every half second;
 * release undoes all of it. animateMove tweens the ball and hand to a given spot, and
 * PlaceBallOnTable searches for a free one.
 */
using UnityEngine;

public class FreeBall: MonoBase
{
	private const float openingLineX = -5.919678f;
	
	private float overTableY = 3.5f;
	
	public GameObject hand;
	public LayerMask layerMask;
	
	//Otherwise white ball collides with hole triggers
	public BoxCollider[] holeTriggers;
	
	private HitType _hitType;
	
	private RigidbodyConstraints tempConstraints;
	private float radius;
	
	private TweenPosition tweenPosition;
	private TweenPosition tweenPositionHand;
	
	public FreeBallCollider ColliderObject;
	
	private Vector3 lastSentPosition = Vector3.zero;
	
	void Awake ()
	{
		radius = BallBase.RADIUS;
		
		// Replaces any mask set in the inspector with these four layers, used by
		// isTablePlaneUnderneath.
		layerMask = 1 << LayerMask.NameToLayer("TablePlane")
				| 1 << LayerMask.NameToLayer("Table")
				| 1 << LayerMask.NameToLayer("HoleTrigger")
				| 1 << LayerMask.NameToLayer("Balls");
		
		ColliderObject.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
	}
	
	public HitType hitType
	{
		get
		{
			return _hitType;
		}
		set
		{
			// Only these two hit types let the player move the white ball.
			visible = (value == HitType.BALL_HAND || value == HitType.OPENING);
			_hitType = value;
		}
	}
	
	public bool visible
	{
		get
		{
			return enabled;
		}
		set
		{
			hand.SetActive(value);
			// Compared before enabled is updated: showing puts the hand just above the ball,
			// hiding an active ball first releases it.
			if (!enabled && value == true)
			{
				hand.transform.position = transform.position.add(radius + 0.1f);
			}
			else if (enabled && value == false)
			{
				leaveTheBall();
			}
			enabled = value;
			ColliderObject.gameObject.SetActive(enabled);
		}
	}
	
	protected void Update()
	{
		base.Update();
		checkMouseInteraction();
	}
	
	protected void OnEnable()
	{
	}
	
	public void OnMouseEnterCollider()
	{
		if (enabled && !UserInteraction.instance.isHitting)
		{
			hand.SetActive(true);
		}
	}
	
	public void OnMouseExitCollider()
	{
		if (enabled)
		{
			hand.SetActive(false);
		}
	}
	
	public void OnMouseDownCollider()
	{
		if (enabled)
		{
			// Fixes the height so dragging cannot lift or sink the ball; the ball's own constraints
			// come back on release.
			tempConstraints = rigidbody.constraints;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
		
			UserInteraction.instance.enabled = false;
			Table.playingCue.gameObject.SetActive(false);
			
			//Update ball position to server
			InvokeRepeating("sendWhiteBallMovementData", 0.5f, 0.5f);
			
			// Hole triggers act as solid colliders during the drag and become triggers again in
			// leaveTheBall.
			setHoleTriggerCollidersTriggered(false);
		}
	}

	public void OnMouseUpCollider()
	{
		if (enabled)
		{
			leaveTheBall();
			
			sendWhiteBallMovementData();
		}
	}
	
	public void OnMouseDragCollider()
	{
		if (enabled)
		{
			hand.SetActive(true);
			
			Vector3 mousePosition = VectorUtil.inputMousePosition;
			
			
			
			if (hitType == HitType.BALL_HAND || hitType == HitType.OPENING)
			{
				if (isTablePlaneUnderneath(mousePosition))
				{
					// On the opening shot the ball can't pass the opening line: a pointer at x -3
					// is held at -5.919678.
					if (hitType == HitType.OPENING && mousePosition.x > openingLineX) {
						mousePosition.x = openingLineX;
					}
					transform.position = mousePosition.add(-2);
					GetComponent<BallScript>().ballEffects.transform.position = transform.position;
					hand.transform.position = transform.position.add(radius + 0.1f);
				}
			}
		}
	}
	
	bool isTablePlaneUnderneath(Vector3 position)
	{
		Ray ray = new Ray(position.add(-transform.localScale.y), Vector3.down);
		RaycastHit[] hits = Physics.SphereCastAll(ray, radius, 5f, layerMask.value);
		
		// Accepts a spot only when the downward cast hits exactly one object and it is on layer
		// 12; a ball, cushion or hole trigger also under the spot makes a second hit and rejects
		// it.
		return hits.Length == 1 && hits[0].collider.gameObject.layer == 12;
		
	}
	
	void setHoleTriggerCollidersTriggered(bool isTrigger)
	{
		foreach (var holeTrigger in holeTriggers)
		{
			holeTrigger.isTrigger = isTrigger;
		}
	}
	
	void leaveTheBall()
	{
		rigidbody.constraints = tempConstraints;
		transform.position = transform.position.set(BallBase.BALL_Y);
		// Play resumes only if the turn is waiting for a hit or playing; otherwise the cue stays
		// hidden.
		if (Game.game.TurnData.turnState == TurnState.PLAYING || Game.game.TurnData.turnState == TurnState.WAITING_HIT)
		{
			Game.game.playingEnabled = true;
			Table.playingCue.gameObject.SetActive(true);
		}
		
		CancelInvoke("sendWhiteBallMovementData");
		
		setHoleTriggerCollidersTriggered(true);
	}
	
	void sendWhiteBallMovementData()
	{
		// Skips sending when the ball hasn't moved since the last send.
		if (lastSentPosition != transform.position)
		{			
			ConnectionManager.Send(new WhiteBallMoveCmd(transform.position), false, false);
			lastSentPosition = transform.position;
		}
	}
	
	public void animateMove(Vector3 position)
	{
		// Finishes any earlier move at once and cancels its pending completion before starting a
		// new one.
		reset();
		CancelInvoke("animateMoveComplete");
	
		hand.SetActive(true);
		Table.playingCue.gameObject.SetActive(false);
		
		position.y = overTableY;
		transform.position = transform.position.set(position.y);
		
		tweenPosition = TweenPosition.Begin(gameObject, 0.5f, position);
		
		position.y = overTableY - radius;
		hand.transform.position = hand.transform.position.set(position.y);
		tweenPositionHand = TweenPosition.Begin(hand.gameObject, 0.5f, position);
		
		// Completion runs 0.2 s after the 0.5 s tweens end, dropping the ball to table height and
		// showing the cue.
		Invoke("animateMoveComplete", 0.7f);
	}
	
	private void animateMoveComplete()
	{
		transform.position = transform.position.set(BallBase.BALL_Y);
		hand.SetActive(false);
		
		Table.playingCue.gameObject.SetActive(true);
	}
	
	public void reset()
	{
		// Snaps only when both tweens exist, that is after animateMove has run at least once.
		if (tweenPosition != null && tweenPositionHand != null)
		{
			tweenPosition.enabled = false;
			gameObject.transform.position = tweenPosition.to;
			
			tweenPositionHand.enabled = false;
			hand.gameObject.transform.position = tweenPositionHand.to;
		}
	}
	
	public bool PlaceBallOnTable()
	{
		float d = BallBase.DIAMETER * 1.01f;
		var v1 = new Vector3(0, overTableY, 0);
		var v2 = new Vector3(d, overTableY, 0);
		var v3 = new Vector3(-d, overTableY, 0);
		var v4 = new Vector3(0, overTableY, d);
		var v5 = new Vector3(0, overTableY, -d);
		var v6 = new Vector3(d, overTableY, d);
		var v7 = new Vector3(-d, overTableY, d);
		var v8 = new Vector3(d, overTableY, -d);
		var v9 = new Vector3(-d, overTableY, -d);
		
		
		// The centre and eight neighbours, spaced 1.01 diameters apart along x and z.
		Vector3[] vectors = new Vector3[] { v1, v2, v3, v4, v5, v6, v7, v8, v9 };
		// After each failed pass the grid is scaled by i, so the five passes use spacings of 1, 2,
		// 6, 24 and 120 times d; the centre point is the same in every pass.
		for (int i = 2; i < 7; i++)
		{
			foreach(var v in vectors)
			{
				if (isTablePlaneUnderneath(v))
				{
					transform.position = v.set(BallBase.BALL_Y);
					return true;
				}
			}
			multiplyArray(vectors, i);
		}
		Log.w(new object[]{"PlaceBallOnTable could not place the ball!"});
		return false;
	}
	
	private void multiplyArray(Vector3[] arr, float multiplier)
	{
		for (int i = 0; i < arr.Length; i++)
		{
			// Only the spread grows; the cast still starts over the table.
			arr[i] = arr[i].set(float.MaxValue, arr[i].x * multiplier, arr[i].z * multiplier);
		}
	}
}
