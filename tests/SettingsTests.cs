/*
 * Drives the running client through the settings popup, bug and automatic reports, operator
 * notices, the back key, disconnects, level-up, full screen and the debug overlay, checking both
 * the UI and the user the server stores. Each test begins with Login, and server collections are
 * read under server.Sync because the server runs alongside the client. StatisticPanelTests instead
 * builds a statistics panel by hand and checks its label formatting with no client or server.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : ClientTest
{
	const string Popups = "UI Root/PopupsM/";
	const string Settings = Popups + "SettingsPopupM", Report = Popups + "ReportPopupM", Info = Popups + "InfoPopupM";

	/// <summary>
	/// Waits for the popup to be active, since callers read its sliders right after.
	/// </summary>
	void OpenSettings()
	{
		Host.Click(Lobby + "/SettingsButton");
		Until(() => Active(Settings));
	}

	// Lets the login's sends leave before a test quits or reloads (a send thread that finds no socket ends the process).
	void Login()
	{
		LoginAsGuest();
		Host.Run(0.5f);
	}

	/// <summary>
	/// Quits, starts a new client and logs in again as the same guest, so settings that the server
	/// kept come back.
	/// </summary>
	void Restart()
	{
		Quit();
		StartClient();
		Login();
	}

	/// <summary>
	/// GameObject.Find only finds active objects, so call this while the settings popup is open.
	/// </summary>
	static float Slider(string name) { return GameObject.Find(Settings + "/" + name).GetComponent<UISlider>().value; }

	[Fact]
	public void SettingsSwitches()
	{
		Login();
		string id = DataManager.instance.myUserData.userId;
		OpenSettings();
		Assert.Equal(1f, Slider("SoundSlider"));
		Host.Slide(Settings + "/SoundSlider", 0);
		Host.Slide(Settings + "/MusicSlider", 0);
		Host.Slide(Settings + "/FriendRequestSlider", 0);
		Assert.False(SoundManager.instance.soundEnable);
		Assert.False(SoundManager.instance.musicEnable);
		// Sliding changes the client at once, but the server keeps sound on until the popup closes
		// and sends the settings.
		Assert.True(ServerUser(id).sound);
		Host.Click(Settings + "/CloseButton");
		Until(() => !ServerUser(id).sound);
		Assert.False(ServerUser(id).music || ServerUser(id).friendRequest);
		Assert.True(ServerUser(id).gameRequest);

		// Back at the next login, in Turkish where the file has it.
		lock (server.Sync) server.Users[id].language = "tr_TR";
		Restart();
		Assert.False(SettingsManager.settings.sound || SoundManager.instance.musicEnable);
		OpenSettings();
		// Values come back in the order the sliders are listed: only the invite slider, never
		// touched, stays on.
		Assert.Equal(new[] { 0f, 1f, 0f, 0f }, new[] { "FriendRequestSlider", "InviteSlider", "MusicSlider", "SoundSlider" }.Select(Slider));
		Assert.Equal("Ayarlar", Label(Settings + "/TitleText"));
		// The title is translated while the lobby's rule label stays "Classic".
		Assert.Equal("Classic", Label(Lobby + "/RuleText"));

		// A guest's Facebook login reloads the game.
		Assert.False(Active(Settings + "/FacebookButton"));
		Host.Click(Settings + "/FacebookLoginButton");
		Until(() => Active(Welcome + "/FacebookButton"));
	}

	[Fact]
	public void LanguageMapping()
	{
		Login();
		string id = DataManager.instance.myUserData.userId;
		Localization.language = "Türkçe";
		SettingsManager.SendSettings();
		// Turkish maps to tr_TR, while German is sent as en_GB.
		Until(() => ServerUser(id).language == "tr_TR");
		Localization.language = "Deutsch";
		SettingsManager.SendSettings();
		Until(() => ServerUser(id).language == "en_GB");
		// Lets the last settings send leave before the test ends, as Login does.
		Host.Run(0.5f);
	}

	[Fact]
	public void FAQ()
	{
		Login();
		OpenSettings();
		Host.Click(Settings + "/FAQButton");
		Until(() => Active(Popups + "FAQPopupM/ScrollView/FAQText"));
		Assert.False(Active(Settings));
		Host.Run(1.2f);
		Host.Click(Popups + "FAQPopupM/BackButton");
		// Back both clears the FAQPopup reference and deactivates the popup.
		Until(() => DisplayManager.instance.FAQPopup == null && !Active(Popups + "FAQPopupM"));
	}

	[Fact]
	public void BugReport()
	{
		Login();
		OpenSettings();
		Host.Click(Settings + "/ReportButton");
		Until(() => Active(Report + "/SendButton"));
		ReportPopup popup = DisplayManager.instance.reportPopup;
		// The screenshot is captured as the popup opens; its first two bytes are pinned here, and
		// the whole of it is later matched against the uploaded file.
		Assert.Equal(0xFF, popup.screenshotBytes[0]);
		Assert.Equal(0xD8, popup.screenshotBytes[1]);
		// Bad e-mails, then empty or unchanged messages (either language) turn red and send nothing.
		foreach (string mail in new[] { "Your e-mail", "me@example", "me@example.museum" })
		{
			Host.Type(Report + "/SubjectInput", mail);
			Host.Click(Report + "/SendButton");
			Assert.Equal(Color.red, popup.subjectText.color);
		}
		Host.Type(Report + "/SubjectInput", "me@example.com");
		foreach (string message in new[] { "Write your message here", "", "mesajınızı buraya yazınız" })
		{
			Host.Type(Report + "/MessageInput", message);
			Host.Click(Report + "/SendButton");
			// With a valid address the subject turns white again, while the English placeholder,
			// an empty text and the Turkish placeholder each turn the message red.
			Assert.Equal(Color.white, popup.subjectText.color);
			Assert.Equal(Color.red, popup.messageText.color);
		}
		Host.Run(0.5f);
		lock (server.Sync) Assert.True(server.Files.Count == 0 && server.Reports.Count == 0);

		Host.Type(Report + "/MessageInput", "The cue vanished");
		// A failed upload brings send and cancel back, and nothing is sent.
		string upload = DataManager.UPLOAD_IMG_URL;
		// A free port with nothing listening makes the image upload fail.
		DataManager.UPLOAD_IMG_URL = "http://127.0.0.1:" + FreePort() + "/image.php";
		Host.Click(Report + "/SendButton");
		// Both buttons hide while a send is under way.
		Assert.False(Active(Report + "/SendButton") || Active(Report + "/CancelButton"));
		Until(() => Active(Report + "/SendButton") && Active(Report + "/CancelButton"));
		// The URL is static, so it is put back before the next send and for later tests.
		DataManager.UPLOAD_IMG_URL = upload;
		Host.Click(Report + "/SendButton");
		Assert.False(Active(Report + "/SendButton") || Active(Report + "/CancelButton"));
		Until(() => DisplayManager.instance.infoPopup != null);
		Assert.Equal(Localization.Get("ReportPopup.SendTitle"), Label(Info + "/TitleText"));
		Until(() => { lock (server.Sync) return server.Reports.Count == 1; });
		var report = server.Reports[0];
		// The report's screenshot field names the uploaded file, whose bytes equal the captured
		// screenshot.
		lock (server.Sync) Assert.Equal(popup.screenshotBytes, server.Files.Single(f => f.Key.EndsWith("/" + report["screenshot"])).Value);
		Assert.Equal(DataManager.instance.myUserData.userId, report["user_id"]);
		Assert.Equal(DataManager.instance.myUserData.userName, report["name"]);
		Assert.Equal("me@example.com", report["email"]);
		Assert.Equal("The cue vanished", report["message"]);
		// The log carries FPS and ping lines, lang is the client's language name, and auto_report
		// appears only on automatic reports.
		Assert.StartsWith("FPS:", report["log"]);
		Assert.Contains("\nPing:", report["log"]);
		Assert.Equal("English", report["lang"]);
		Assert.False(report.ContainsKey("auto_report"));
		Assert.Equal("me@example.com", PlayerPrefs.GetString("UserEmail"));
	}

	[Fact]
	public void AutoReport()
	{
		// Set before logging in so a single automatic report is allowed; the second call below
		// must add nothing.
		DataManager.autoReportSendCount = 1;
		Login();
		DataManager.instance.sendAutoReport("crash in turn");
		DataManager.instance.sendAutoReport("second crash");
		Until(() => { lock (server.Sync) return server.Reports.Count == 1; });
		// One more second gives a second report time to arrive if one had been sent.
		Host.Run(1);
		lock (server.Sync)
		{
			Assert.Single(server.Reports);
			Assert.Equal("crash in turn", server.Reports[0]["message"]);
			Assert.Equal("1", server.Reports[0]["auto_report"]);
			Assert.NotEmpty(server.Files.Single().Value);
		}
		// An automatic report opens no popup and clears the pending message.
		Assert.Null(DisplayManager.instance.reportPopup);
		Assert.Equal(string.Empty, DataManager.autoReportMessage);
	}

	[Fact]
	public void ServerNotices()
	{
		Login();
		server.Operator("restart 5");
		Until(() => DisplayManager.instance.infoPopup != null);
		Assert.Equal("The server will restart in 5 minutes.", Label(Info + "/StaticInfoText"));
		Assert.Equal("Server restart", Label(Info + "/TitleText"));
		InfoPopup restartPopup = DisplayManager.instance.infoPopup;
		// The notice replaces the open restart popup, so the wait below looks for a new popup
		// instance.
		server.Operator("notice http://example.com/news Big update today"); // arrives over the open restart notice
		Until(() => DisplayManager.instance.infoPopup != restartPopup);
		Host.Frame();
		Assert.Equal("Big update today", Label(Info + "/StaticInfoText"));
		Assert.Equal("Notice", Label(Info + "/TitleText"));
		Assert.Equal("Open", Label(Info + "/OkButton/Label"));
		Host.Click(Info + "/OkButton");
		// OK on a notice with a link opens it under the Open label, then the client goes back to
		// the welcome screen.
		Assert.Equal("http://example.com/news", Application.lastURL);
		Until(() => Active(Welcome + "/GuestButton"));
	}

	/// <summary>
	/// Two frames run after the press and release so the key is handled before the caller checks.
	/// </summary>
	void Escape()
	{
		Host.KeyDown("Escape");
		Host.KeyUp("Escape");
		Host.Frame();
		Host.Frame();
	}

	[Fact]
	public void BackKey()
	{
		Login();
		OpenSettings();
		Escape();
		Assert.Null(DisplayManager.instance.settingsPopup);
		Until(() => !Active(Settings));
		Host.Click(Lobby + "/PlayNowButton");
		Until(() => Game.isOfflineGame && Active("UI Root/TableUIM"));
		Escape(); // practice is left at once, an online game asks first (LeaveMidGame)
		Until(() => Active(Lobby) && !Active("UI Root/TableUIM") && !Game.isOfflineGame);
		Assert.Null(DisplayManager.instance.settingsPanel);
		Assert.False(Application.quitRequested);
		// In the lobby with nothing open, escape asks the application to quit.
		Escape();
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void Disconnect()
	{
		Login();
		Host.Click(Lobby + "/PlayNowButton");
		Until(() => Game.isOfflineGame && Active("UI Root/TableUIM"));
		server.Stop();
		Until(() => DisplayManager.instance.infoPopup != null);
		Assert.Equal(Localization.Get("Lobby.Alert.Disconnect"), Label(Info + "/StaticInfoText"));
		Assert.Equal(Localization.Get("Lobby.Alert.DisconnectButton"), Label(Info + "/OkButton/Label"));
		// The server is back before OK is clicked, so the retry reaches the welcome screen.
		StartServer();
		Host.Click(Info + "/OkButton");
		Until(() => Active(Welcome + "/GuestButton"));
	}

	[Fact]
	public void LevelUp()
	{
		Login();
		DisplayManager.instance.ShowLevelUpPopup();
		Until(() => Active(Popups + "LevelUpPopupM/CollectButton"));
		Host.Click(Popups + "LevelUpPopupM/CollectButton");
		Until(() => DisplayManager.instance.levelUpPopup == null && !Active(Popups + "LevelUpPopupM"));
	}

	[Fact]
	public void FullScreen()
	{
		Login();
		Camera ui = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		Vector3 uiPosition = ui.transform.localPosition;
		Host.Click(Lobby + "/FullScreenButton");
		Host.Frame();
		Assert.True(Screen.fullScreen);
		Assert.Equal(1920, Screen.width);
		// Figures pinned for the 1920 wide full screen and the 1280 window; each switch is checked
		// after one frame.
		Assert.Equal(0.8f, ui.orthographicSize);
		Assert.Equal(12.25f, Camera.main.orthographicSize);
		Assert.Equal(new Vector3(uiPosition.x, 100, uiPosition.z), ui.transform.localPosition); // only the UI camera's height moves
		Host.Click(Lobby + "/FullScreenButton");
		Host.Frame();
		Assert.False(Screen.fullScreen);
		Assert.Equal(1280, Screen.width);
		Assert.Equal(1f, ui.orthographicSize);
		Assert.Equal(15.6f, Camera.main.orthographicSize);
	}

	void ClickCopyLog()
	{
		// Presses and releases where the overlay's Copy Log button is drawn; with the overlay
		// hidden the click copies nothing.
		Host.SetMouse(20, Screen.height - 90, true);
		Host.SetMouse(20, Screen.height - 90, false);
		Host.Frame();
		Host.Frame();
	}

	[Fact]
	public void DebugLog()
	{
		Login();
		GUIUtility.systemCopyBuffer = "";
		Log.p("marker for the copy");
		ClickCopyLog();
		Assert.Equal("", GUIUtility.systemCopyBuffer);
		// Holding right shift, right control and L shows the overlay; releasing L alone hides it
		// again.
		foreach (string key in new[] { "RightShift", "RightControl", "L" })
			Host.KeyDown(key);
		Host.Run(0.1f);
		Assert.Contains("gui    Copy Log", Host.Screen());
		ClickCopyLog();
		Assert.Contains("marker for the copy", GUIUtility.systemCopyBuffer);
		Host.KeyUp("L");
		Host.Run(0.1f);
		Assert.DoesNotContain("Copy Log", Host.Screen());
	}
}

public class StatisticPanelTests
{
	[Fact]
	public void StatisticFigures()
	{
		StatisticPanel panel = new GameObject("Stats").AddComponent<StatisticPanel>();
		UILabel[] labels = Enumerable.Range(0, 4).Select(i => new GameObject("L" + i).AddComponent<UILabel>()).ToArray();
		panel.winCountText = labels[0]; panel.winPercentText = labels[1]; panel.winRunText = labels[2]; panel.gameTimeText = labels[3];
		// Wins show as 7/9, 7*100/9 = 77.7 is cut to "%77", and 3725 s is 1 hour and 2 minutes,
		// "01:02".
		panel.UpdateData(new StatsData { winCount = 7, gameCount = 9, winStraight = 3, gameTime = 3725 });
		Assert.Equal(new[] { "7/9", "%77", "3", "01:02" }, labels.Select(l => l.text));
		// Null data leaves the labels as they were.
		panel.UpdateData(null);
		Assert.Equal("%77", labels[1].text);
		// With no games the rate shows "%0", and 360000 s is 100 hours, "100:00".
		panel.UpdateData(new StatsData { gameTime = 360000 });
		Assert.Equal(new[] { "0/0", "%0", "0", "100:00" }, labels.Select(l => l.text));
	}
}
