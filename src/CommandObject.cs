/*
 * Pairs a numeric command id with a received DataClass payload and a callback delegate that
 * processes that payload.
 */
using UnityEngine;

public class CommandObject
{
	public int commandId;
	public DataClass dataclass;
	
	public CommandObject ( int commandId )
	{
		this.commandId = commandId;
	}
	
	public delegate void ProcessFunction( DataClass dataclass );
	public ProcessFunction processFunction;
}
