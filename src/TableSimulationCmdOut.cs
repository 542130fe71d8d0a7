/*
 * Outgoing hit with optional simulation data; the constructor sets hit and simulation, and userId
 * is not assigned here.
 */
using UnityEngine;

public class TableSimulationCmdOut : DataClass
{
	public WhiteBallHitData hit;
	public string userId;
	public SimulationData simulation;

	public TableSimulationCmdOut( WhiteBallHitData _hit, SimulationData _simulation=null )
	{
		command = ConnectionConsts.TableSimulationCmdOut; 
		hit = _hit;
		simulation = _simulation;
	}
}
