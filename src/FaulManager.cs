/*
 * Decides which foul, if any, ended a turn, from ball states and the collision lists recorded on
 * each ball. The constructor captures the table's balls and the turn data, treating entries 0 and
 * 8 of Balls as the white and black balls. getFaul then checks rules in a fixed order and returns
 * the first that applies.
 */
using UnityEngine;

public class FaulManager {
	private TableBase table;
	private BallBase[] balls;
	private BallBase[] ballsOnTable;
	
	private BallBase whiteBall;
	private BallBase blackBall;
	private EndTurnCmd hitResults;
	private TurnData turnData;
	
	public FaulManager(TableBase table)
	{
		this.table = table;
		balls = table.Balls;
		// ToArray takes a copy, so later changes to the table's list don't reach the band checks.
		ballsOnTable = table.BallsOnTable.ToArray();
		
		whiteBall = balls[0];
		blackBall = balls[8];
		hitResults = table.hitResults;
		turnData = Game.game.TurnData;
	}
	
	public FaulType getFaul()
	{	
		if (turnData.hitType == HitType.OPENING)
		{
			// On the opening shot a potted black outranks a potted white; the band rule is only
			// checked when nothing was potted.
			if (blackBall.inHole)
			{
				if (whiteBall.inHole)
				{
					return FaulType.OPENING_WHITE_BLACK_IN;
				}
				else
				{	
					return FaulType.OPENING_BLACK_IN;
				}
			}
			
			else if (whiteBall.inHole)
			{
				return FaulType.WHITE_BALL_IN;
			}
			
			//Opening 4 band rule
			else if (hitResults.inBalls.Count == 0 && checkOpening4BandRule())
			{
				return FaulType.OPENING_NOT_4_BAND;
			}
			
		
		}
		
		else
		{
			if (whiteBall.inHole)
			{
				return FaulType.WHITE_BALL_IN;
				
			}
			// Outside the opening a potted white comes first, then the first ball touched decides
			// the next three fouls.
			var firstHitBall = firstCollidedBall(whiteBall);
			if (firstHitBall == null)
			{
				return FaulType.NO_HIT_BALL;
			//Если играет за полоски и первый шар - 8 или наоборот			
			} else if (firstHitBall == blackBall && !turnData.hitToBlack)
			{
				return FaulType.HIT_BLACK_BALL;
			//по первому шару
			} else if (turnData.ballType != BallType.NOT_SELECTED && firstHitBall != blackBall)
			{
				Log.p(new object[]{"FaulManager first hit ball check:", firstHitBall.ballId, firstHitBall.type, turnData.ballType, turnData.userId});
				if (firstHitBall.type != turnData.ballType)
					return FaulType.HIT_WRONG_BALL;
			
			}
			
			//No ball hit any band
			
			if (hitResults.inBalls.Count == 0 && !hasAnyBallCollidedToBand())
			{
				return FaulType.NO_HIT_BAND; // no hit any band
			}
		}

		return FaulType.NO_FAUL;
	}
	
	private bool checkOpening4BandRule()
	{
		int numBandCollisions = 0;
		// Starts at index 1, skipping the first ball on the table, and returns true, a foul,
		// unless at least four balls touched a band: three touching gives true.
		for (int i = 1; i < ballsOnTable.Length; i++)
		{
			var ball = ballsOnTable[i];
			if (hasCollidedToBand(ball))
			{
				numBandCollisions++;
				if (numBandCollisions > 3)
					return false;
			}
		}
		return true;
	}
	
	private bool hasAnyBallCollidedToBand()
	{
		foreach (var ball in ballsOnTable)
		{
			if (hasCollidedToBand(ball))
				return true;
		}
		return false;
	}
	
	private bool hasCollidedToBand(BallBase ball)
	{
		return ball.Collisions.Find(delegate(GameObject gameObject) {
				return gameObject.layer == LayerMask.NameToLayer("Table");
			}) != null;
	}
	
	private BallBase firstCollidedBall(BallBase ball)
	{
		// List.Find gives the earliest matching entry in Collisions, so the first ball recorded
		// wins; null when the white touched no ball.
		var collidedGameObject = ball.Collisions.Find(delegate(GameObject go) {
			return go.layer == LayerMask.NameToLayer("SimulatorBalls")
				|| go.layer == LayerMask.NameToLayer("Balls")
				|| go.layer == LayerMask.NameToLayer("WhiteBall")
				|| go.layer == LayerMask.NameToLayer("SimulatorWhiteBall");
		});
		
		return collidedGameObject != null ? collidedGameObject.GetComponent<BallBase>() : null;
	}
}
