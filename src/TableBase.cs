/*
 * Shared base for tables whose balls a subclass supplies through getBalls. It subscribes to each
 * ball's pocket event, copies ball states between tables, reads and writes positions of balls
 * still on the table, and checks whether all of them are at rest. hitResults collects a shot's
 * outcome, and setHitResults fills in the foul and the final positions.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class TableBase : MonoBase {
	public static List<Vector3> initialPositions = new List<Vector3>(){new Vector3(-6,BallBase.BALL_Y,0), new Vector3(6,BallBase.BALL_Y,0)};
	
	public EndTurnCmd hitResults;
	
	protected abstract BallBase[] getBalls();
	
	public virtual BallBase[] Balls{
		get { return getBalls(); }
	}
	
	public virtual List<BallBase> getBalls(int[] ballIds) {
		BallBase[] balls = Balls;
		List<BallBase> ret = new List<BallBase>();
		// Ball ids index straight into the array, so each must be a valid index, and duplicate ids
		// give duplicate entries.
		foreach(int ballId in ballIds)
			ret.Add(balls[ballId]);
		return ret;
	}
	
	protected void Awake(){
		foreach(BallBase ball in Balls){
			ball.addEventListener<BallInHoleEvet>("BallInHoleEvet",OnBallInHole);
		}
		base.Awake();
	}
	
	public void synchroniseBallStatesWith(TableBase referanceTable){
		BallBase[] balls = Balls;
		BallBase[] refBalls = referanceTable.Balls;
		
		for(int i = 0; i < 16; ++i){
			balls[i].inHole = refBalls[i].inHole;
			// Pocketed balls keep their position; the others take the reference ball's x and z but
			// keep their own height.
			if(!balls[i].inHole){
				Vector3 position = refBalls[i].transform.position;
				position.y = balls[i].transform.position.y;
				balls[i].transform.position = position;
			}
		}
	}
	
	public List<BallPositionData> ballPositions { 
		get{ 
			List<BallPositionData> ret = new List<BallPositionData>();
			for(int i = 0; i < 16; ++i)
				if(!Balls[i].inHole)
					ret.Add(Balls[i].PositionData);
			return ret;
		}
		set{
			foreach(BallPositionData ball in value){
				BallBase ballScript = Balls[ball.ballId];
				// A ball that is listed in the data but pocketed is shown again and taken out of
				// the hole before being placed.
				if(ballScript.inHole){
					ballScript.gameObject.SetActive(true);
					ballScript.inHole = false;
				}
				ballScript.Stop();
				ballScript.PositionData = ball;
			}
		} 
	}
	
	public List<BallBase> BallsOnTable {
		get{
			List<BallBase> ret = new List<BallBase>();
			foreach(BallBase ball in Balls){
				if(!ball.inHole)
					ret.Add(ball);
			}
			
			return ret;
		}
	}
	
	
	
	public virtual void resetForSimulation(){
		hitResults = new EndTurnCmd();
		foreach(BallBase ball in Balls)
			ball.resetForSimulation();
		BallBase.FastFixedUpdateFactor = 1;
	}
	
	
	protected bool AreBallsSleeping() {
		BallBase[] balls = Balls;
		for(int i = 0;i < 16;i++){
			// Pocketed balls count as at rest.
			if(!balls[i].inHole && !balls[i].isSleeping)
				return false;
		}
		return true;
	}
	
	protected virtual void OnBallInHole(BallInHoleEvet e){}
	
	public void setHitResults(){
		FaulManager fm = new FaulManager(this);
		FaulType faul = fm.getFaul();
		hitResults.faul = faul;
		hitResults.ballPositions = ballPositions;
	}
	
	public override string ToString(){
		string ret = string.Empty;
		foreach(BallBase ball in Balls)
			ret += ball.ToString() + "\n";
		return string.Format("[Table: balls:{0}", ret);
	}
}
