/*
 * Statistics record of gameCount, winCount, winStraight and gameTime, all stored as longs.
 */
using UnityEngine;
using JsonFx.Json;

public class StatsData 
{
	public long gameCount;
	public long winCount;
	public long winStraight;
	public long gameTime;
}
