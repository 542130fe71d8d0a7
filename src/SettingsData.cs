/*
 * User preferences: friend and game request flags, sound, music and language.
 */
using UnityEngine;

public class SettingsData 
{
	public bool friendRequest;
	public bool gameRequest;
	public bool sound;
	public bool music;
	public string language;
}
