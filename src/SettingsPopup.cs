/*
 * Runs the settings popup, which mirrors four on/off settings onto sliders and writes slider
 * changes back. OnEnable sets each slider to 1 for on and 0 for off. Each change handler treats
 * only a value of exactly 1 as on, and the sound and music handlers also update SoundManager
 * straight away. The settings are sent when the popup closes, and the mobile back button closes it
 * the same way.
 */
using UnityEngine;

public class SettingsPopup : Popup
{
	private void Awake()
	{
		base.Awake();
		// The localized title format gets the user id as argument 0 and the user name as argument
		// 1.
		base.transform.FindChild("TitleText").GetComponent<UILabel>().text = string.Format(Localization.Get("SettingsPopup.Title"), DataManager.instance.myUserData.userId, DataManager.instance.myUserData.userName);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		base.transform.FindChild("FriendRequestSlider").GetComponent<UISlider>().value = ((!SettingsManager.settings.friendRequest) ? 0f : 1f);
		base.transform.FindChild("InviteSlider").GetComponent<UISlider>().value = ((!SettingsManager.settings.gameRequest) ? 0f : 1f);
		base.transform.FindChild("MusicSlider").GetComponent<UISlider>().value = ((!SettingsManager.settings.music) ? 0f : 1f);
		base.transform.FindChild("SoundSlider").GetComponent<UISlider>().value = ((!SettingsManager.settings.sound) ? 0f : 1f);
	}

	public void OnFAQClicked()
	{
		DisplayManager.instance.ShowFAQPopup();
	}

	public void onCloseClicked()
	{
		DisplayManager.instance.HideSettingsPopup();
		SettingsManager.SendSettings();
	}

	public void OnReportButtonClicked()
	{
		DisplayManager.instance.HideSettingsPopup();
		DisplayManager.instance.ShowReportPopup();
	}

	public void OnInviteSliderChange()
	{
		SettingsManager.settings.gameRequest = (UIProgressBar.current.value == 1f);
	}

	public void OnFriendRequestSliderChange()
	{
		SettingsManager.settings.friendRequest = (UIProgressBar.current.value == 1f);
	}

	public void OnSoundSliderChange()
	{
		SettingsManager.settings.sound = (UIProgressBar.current.value == 1f);
		SoundManager.instance.soundEnable = SettingsManager.settings.sound;
	}

	public void OnMusicSliderChange()
	{
		SettingsManager.settings.music = (UIProgressBar.current.value == 1f);
		SoundManager.instance.musicEnable = SettingsManager.settings.music;
	}

	public override void OnMobileBackClicked()
	{
		this.onCloseClicked();
	}
}
