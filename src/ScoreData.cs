/*
 * Score for one user, with the user id read from the JSON key uid.
 */
using UnityEngine;
using JsonFx.Json;

public class ScoreData 
{
	[JsonName("uid")]
	public string userId;
	public long score;
}
