/*
 * Outgoing leave-table request with no fields beyond the LeaveTableCmd code.
 */
using UnityEngine;
using JsonFx.Json;

public class LeaveTableCommandOut : DataClass 
{
	public LeaveTableCommandOut ()
	{
		command = ConnectionConsts.LeaveTableCmd;
	}
}
