/*
 * Incoming quick-play reply carrying a stats record.
 */
using UnityEngine;
using JsonFx.Json;

public class QuickPlayCmdIn : DataClass
{
	public StatsData stats;
}
