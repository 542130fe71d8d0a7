/*
 * Incoming hit and simulation data, together with a user id.
 */
using UnityEngine;

public class TableSimulationCmdIn : DataClass
{
	public WhiteBallHitData hit;
	public string userId;
	public SimulationData simulation;
}
