/*
 * Ping carrying a long value t; the parameterless constructor sets no command code.
 */
using UnityEngine;

public class PingCmd : DataClass 
{
	public long t;
	
	public PingCmd ( long t ) 
	{
		command = ConnectionConsts.PingCmd;
		this.t = t;
	}
	
	public PingCmd () { }
}
