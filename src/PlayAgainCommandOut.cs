using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Rematch request for a table.
/// </summary>
public class PlayAgainCommandOut : DataClass 
{
	public long tableId;
	
	public PlayAgainCommandOut ()
	{
		command = 1007;
	}
	
	public PlayAgainCommandOut ( long tableId ) : this()
	{
		this.tableId = tableId;
	}
}
