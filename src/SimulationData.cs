/*
 * Groups recorded ball movements for one turn, one BallMovementData per ball id from 0 to 15. Add
 * merges batches into each ball's entry and ignores null or empty ones, so IsEmpty stays true
 * until some ball has recorded a state.
 */
using System.Collections.Generic;

public class SimulationData
{
	public int turnId;
	public BallMovementData[] movements = new BallMovementData[16];
	
	public SimulationData()
	{
		for(int i = 0;i < 16;i++)
			movements[i] = null;
	}
	
	public void Add(BallMovementData movement)
	{
		if (movement != null && movement.Count > 0)
		{
			// ballId must be 0 to 15, or the array index throws.
			if (movements[movement.ballId] == null)
				movements[movement.ballId] = new BallMovementData(movement.ballId);
			movements[movement.ballId].AddRange(movement);
		}
	}
	
	public void Add(SimulationData simulationData)
	{
		foreach (BallMovementData bmd in simulationData.movements)
			Add(bmd);
	}
	
	public BallMovementData Get(int ballId)
	{
		return movements[ballId];
	}
	
	public MovementData GetMovement(int ballId, int count)
	{
		if (Get(ballId) == null)
			return null;
		else
			return Get(ballId).Find(count);
	}
	
	public bool IsEmpty()
	{
		foreach (BallMovementData bmd in movements)
			if (bmd != null)
				return false;
		return true;
	}
	
	public override string ToString ()
	{
		return "[" + movements[0].Count + "]";
	}
}
