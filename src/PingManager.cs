/*
 * Keeps the last 100 differences between the current millisecond timestamp and received ping
 * values, readable as one string.
 */
using System.Collections.Generic;

public static class PingManager
{
	public static List<long> pingDiffs = new List<long>();
	
	public static string GetPingLog()
	{
		string log = string.Empty;
		
		foreach (long pingDiff in pingDiffs)
		{
			// Every value gets a trailing comma, including the last; an empty list gives an empty
			// string.
			log += pingDiff.ToString() + ",";
		}
		
		return log;
	}
	
	public static void OnSendPing(long ping) {}
	
	public static void OnReceivePing(long ping) 
	{ 
		addPingDiff(DataManager.GetTimeStampInMiliseconds() - ping);
	}
	
	public static void addPingDiff(long pingDiff) 
	{ 
		pingDiffs.Add(pingDiff);
	
		// Dropping index 0 removes the oldest entry, so the count settles at 100.
		if (pingDiffs.Count > 100) // maximum 100 ping difference
		{
			pingDiffs.RemoveAt(0);
		}
	}
}
