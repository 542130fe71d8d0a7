/*
 * Outgoing quick-play request for the given room id.
 */
using UnityEngine;
using JsonFx.Json;

public class QuickPlayCmdOut : DataClass 
{
	public long roomId;
	
	public QuickPlayCmdOut ( long roomId )
	{
		command = ConnectionConsts.QuickPlayCmdOut;
		this.roomId = roomId;
	}
}
