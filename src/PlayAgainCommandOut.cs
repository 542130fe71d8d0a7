/*
 * Outgoing play-again request for a table id; the id constructor chains the default one, so the
 * PlayAgainCmd code is always set.
 */
using UnityEngine;
using JsonFx.Json;

public class PlayAgainCommandOut : DataClass 
{
	public long tableId;
	
	public PlayAgainCommandOut ()
	{
		command = ConnectionConsts.PlayAgainCmd;
	}
	
	public PlayAgainCommandOut ( long tableId ) : this()
	{
		this.tableId = tableId;
	}
}
