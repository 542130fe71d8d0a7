/*
 * Serialized user record; the uid, name and last_seen JSON keys map to userId, userName and
 * lastSeen, and country, levelGroup and selectedCue start as empty strings rather than null.
 */
using UnityEngine;
using JsonFx.Json;

public class UserData
{
	[JsonName("uid")]
	public string userId;
	[JsonName("name")]
	public string userName;
	public long chips;
	public long money;
	public int level;
	public long exp;
	public int status;
	[JsonName("last_seen")]
	public long lastSeen;
	public int userType;
	public StatsData stats;
	public SettingsData config;
	public string country = string.Empty;
	public string levelGroup = string.Empty;
	public string selectedCue = string.Empty;
}
