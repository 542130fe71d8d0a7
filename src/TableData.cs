/*
 * Table snapshot: table id, bet, a TableState value and an int time.
 */
using UnityEngine;
using JsonFx.Json;

public class TableData 
{
	public long tableId;
	public long bet;
	public TableState tableState;
	public int time;
}
