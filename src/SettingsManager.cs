/*
 * Holds the current settings. Assigning them pushes the sound and music flags into SoundManager.
 * SendSettings stamps a language code, sends the settings to the server and re-enters the current
 * lobby room when the lobby is active.
 */
using UnityEngine;
using JsonFx.Json;

public class SettingsManager
{
	private static SettingsData _settings;
	
	public static SettingsData settings
    {
        get { return _settings; }
        set 
		{
			SoundManager.instance.soundEnable = value.sound;
			SoundManager.instance.musicEnable = value.music;
			
			_settings = value;
		}
    }
    
    public static void SendSettings()
	{
		// Turkish localization maps to tr_TR; any other language maps to en_GB.
		settings.language = Localization.language == "Türkçe" ? "tr_TR" : "en_GB";
		ConnectionManager.Send(new SettingsCmdOut(settings));
		
		if (NGUITools.GetActive(DisplayManager.instance.lobby))
		{
			DisplayManager.instance.lobby.changeRoom(DisplayManager.instance.lobby.currentRoomIndex);		
		}
	}
}
