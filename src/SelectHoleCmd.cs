/*
 * Hole choice for a turn; holeId travels under the JSON key blackBallHoleId, and the two-argument
 * constructor chains the default one for the command code.
 */
using UnityEngine;
using JsonFx.Json;

public class SelectHoleCmd : DataClass 
{
	[JsonName("blackBallHoleId")]
	public int holeId;
	public int turnId;

	public SelectHoleCmd ()
	{
		command = ConnectionConsts.SelectHoleCmd;
	}
	
	public SelectHoleCmd ( int holeId, int turnId ) : this() 
	{
		this.holeId = holeId;
		this.turnId = turnId;
	}
}
