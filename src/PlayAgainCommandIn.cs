/*
 * Incoming play-again command with a user's uid and the table data.
 */
using UnityEngine;
using JsonFx.Json;

public class PlayAgainCommandIn : DataClass
{
	public string uid;
	public TableData table;
}
