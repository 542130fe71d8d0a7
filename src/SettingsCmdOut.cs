/*
 * Outgoing settings command that copies the five SettingsData values into its own fields.
 */
using UnityEngine;

public class SettingsCmdOut : DataClass
{
	public bool friendRequest;
	public bool gameRequest;
	public bool sound;
	public bool music;
	public string language;
	
	/// <summary>
	/// Reads every field of settings, so a null argument throws NullReferenceException, and later
	/// changes to settings are not reflected here.
	/// </summary>
	public SettingsCmdOut ( SettingsData settings )
	{
		command = ConnectionConsts.SettingsCmdOut;
		this.friendRequest = settings.friendRequest;
		this.gameRequest = settings.gameRequest;
		this.sound = settings.sound;
		this.music = settings.music;
		this.language = settings.language;
	}
}
