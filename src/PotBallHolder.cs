/*
 * Lines up pocketed balls in a tray. A ball reported as in a hole is queued in ballsToAdd, and
 * addBall releases one every half second into newBalls with a push. When the stopper cube reports
 * that ball stopped, it moves into balls and the cube shifts by one ball width per ball. While the
 * holder is inactive, balls skip the queue and are hidden and stored directly. The PotBalls setter
 * brings all three lists in line with an authoritative list after a turn change.
 */
using UnityEngine;
using System.Collections.Generic;

public class PotBallHolder : MonoBehaviour {
	private Vector3 blockInitialPosition;
	private static Vector3 initialPosition = new Vector3(-0.02331155f, -1.222027f, -6.953321f);
	private GameObject block;
	public List<BallBase> balls = new List<BallBase>();
	public List<BallBase> newBalls = new List<BallBase>();
	public List<BallBase> ballsToAdd = new List<BallBase>();
	
	private void Awake(){
		block = GameObject.Find(name + "/BallStopperCube");
		blockInitialPosition = block.transform.localPosition;
		// Awake must run before any Add, since block and its stop callback are assigned only here.
		block.GetComponent<BallStopperCubeScript>().ballStopped = new BallStopperCubeScript.BallStoppedDelagate(onBallStopped);
	}
	
	public void Add(BallBase ball){
		if(!gameObject.activeSelf)
			addDisabled(ball);
		else if(ball.inHole){
			// One repeating timer serves the whole queue, and onBallStopped cancels it once the
			// queue is empty.
			if(!IsInvoking("addBall"))
				InvokeRepeating("addBall",0.5f,0.5f);
			
			if(!ballsToAdd.Exists(b => b.ballId == ball.ballId))
				ballsToAdd.Add(ball);
		}
	}
	
	void addDisabled(BallBase ball){
		ball.inHole = true;
		ball.interactive = false;
		ball.gameObject.SetActive(false);
		ball.position = initialPosition;
		balls.Add(ball);
	}
	
	void addBall(){
		if(ballsToAdd.Count > 0){
			BallBase ball = ballsToAdd[0];
			ballsToAdd.RemoveAt(0); ballsToAdd.TrimExcess();
			ball.interactive = true;
			ball.Stop();
			ball.rigidbody.constraints = RigidbodyConstraints.None;
			ball.position = initialPosition;
			// This is a velocity change of two units along negative forward, independent of the
			// ball's mass.
			ball.rigidbody.AddForce(Vector3.forward * -2,ForceMode.VelocityChange);
			
			if(!newBalls.Exists(b => b.ballId == ball.ballId))
				newBalls.Add(ball);
		}
	}
	
	public void onBallStopped(BallBase ball){
		if(newBalls.Contains(ball)) {
			if(balls.Count > 0){
				SoundManager.instance.playballsCollide(0.5f);
			}
			ball.interactive = false;
			balls.Add(ball);
			newBalls.Remove(ball);
			moveBlock();
		}
		// This is checked on every stop, not only for tracked balls, so the timer also ends when
		// any stop arrives after the queue has drained.
		if(ballsToAdd.Count == 0)
			CancelInvoke("addBall");
	}
	
	public void AddImmediate(BallBase ball){
		if(Contains(ball)) return;
		
		if(!gameObject.activeSelf) {
			addDisabled(ball);
			return;
		}
		
		ball.inHole = true;
		ball.position = block.transform.position.add(float.MaxValue, (block.transform.localScale.x + ball.transform.localScale.x * BallBase.DIAMETER)/2, float.MaxValue);
		ball.interactive = false;
		balls.Add(ball);
		moveBlock();
	}
	
	public void Remove(BallBase ball){
		if(ball != null && balls.Contains(ball)){
			ball.gameObject.SetActive(true);
			ball.inHole = false;
			if(gameObject.activeSelf){
				Vector3 tempPosition = ball.position;
				// Each later ball takes the slot of the one before it, closing the gap. For
				// example, removing index 1 of 4 moves ball 2 into ball 1's old spot and ball 3
				// into ball 2's.
				for(int i = balls.IndexOf(ball) + 1; i > 0 && i < balls.Count; i++){
					Vector3 lastPosition = balls[i].position;
					balls[i].position = tempPosition;
					tempPosition = lastPosition;
				}
			}
		}
		ballsToAdd.Remove(ball); ballsToAdd.TrimExcess();
		newBalls.Remove(ball); newBalls.TrimExcess();
		balls.Remove(ball); balls.TrimExcess();
		moveBlock();
	}
	
	public List<BallBase> PotBalls { 
		get{
			List<BallBase> ret = new List<BallBase>();
			ret.AddRange(ballsToAdd);
			ret.AddRange(newBalls);
			ret.AddRange (balls);
			return ret;
		}
		set{
			List<BallBase> potBalls = new List<BallBase>();
			potBalls.AddRange( PotBalls);
			foreach(BallBase ball in value){
				if(!Contains(ball)){
					Log.w("Ball was not in hole but added after turnchange:", ball);
					AddImmediate(ball);
				}
				potBalls.Remove(ball);
			}
			
			foreach(BallBase ball in potBalls){
				Log.w("Ball was in hole but is removed now after turnchange:", ball);
				Remove(ball);
			}
		}
	}
	
	public bool Contains(BallBase ball){
		return balls.Contains(ball) || newBalls.Contains(ball) || ballsToAdd.Contains(ball);
	}
	
	private void moveBlock(int forward = 1){
		// The width comes from the last ball's scale times the diameter. With no balls, ballSize
		// is 0 and the offset term vanishes.
		float ballSize = balls.Count > 0 ? balls[balls.Count-1].transform.localScale.x * BallBase.DIAMETER : 0;
		
		block.transform.localPosition = block.transform.localPosition.set(float.MaxValue, blockInitialPosition.x + (balls.Count * ballSize), float.MaxValue);
	}
}
