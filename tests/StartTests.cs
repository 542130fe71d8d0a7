/*
 * Checks start-up and the guest path: the welcome screen, a guest login kept across restarts, the
 * daily bonus after an absence, the lobby's room carousel and ping samples. NoServerTests starts
 * the client with no server running, via base(false).
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests : ClientTest
{
	[Fact]
	public void Start()
	{
		Until(() => Active(Welcome));
		Assert.True(FB.IsInitialized);
		Assert.True(DataManager.CONFIG != null);
		Assert.True(Active(Welcome + "/FacebookButton") && Active(Welcome + "/GuestButton"));
		Assert.False(Active(Welcome + "/EMailButton"));
	}

	[Fact]
	public void GuestLogin()
	{
		LoginAsGuest();
		string id = DataManager.instance.myUserData.userId;
		// Guest ids begin with "-"; a new guest has 1K chips, 10 money and level 1.
		Assert.StartsWith("-", id);
		Assert.Equal(ServerUser(id).name, DataManager.instance.myUserData.userName);
		Assert.Equal(StringUtil.GetNameString(ServerUser(id).name), Label(Lobby + "/PlayerProfile/NameText"));
		Assert.Equal("$1K", Label(Lobby + "/ChipPanel/ChipText"));
		Assert.Equal("10", Label(Lobby + "/MoneyPanel/MoneyText"));
		Assert.Equal("1", Label(Lobby + "/PlayerProfile/LevelText"));
		Assert.False(string.IsNullOrEmpty(Label(Lobby + "/RoomNameText")));

		// The next start logs in the same guest.
		Quit();
		StartClient();
		LoginAsGuest();
		Assert.Equal(id, DataManager.instance.myUserData.userId);
	}

	[Fact]
	public void DailyBonus()
	{
		LoginAsGuest();
		string id = DataManager.instance.myUserData.userId;
		Assert.False(Active("UI Root/PopupsM/DailyBonusPopupM(Clone)"));
		Quit();
		lock (server.Sync)
			server.Users[id].lastSeen -= 2 * 24 * 3600;
		StartClient();
		LoginAsGuest();
		Until(() => DisplayManager.instance.dailyBonusPopup != null);
		DailyBonusPopup popup = DisplayManager.instance.dailyBonusPopup;
		Assert.Contains(server.DailyChips.ToString(), popup.ChipText.text);
		Assert.Contains(server.DailyMoney.ToString(), popup.MoneyText.text);
		// A guest's bonus popup hides the Facebook button.
		Assert.False(popup.transform.FindChild("FacebookButton").gameObject.activeSelf);
		Host.Click(Host.PathOf(popup.gameObject) + "/BackButton");
		Until(() => DisplayManager.instance.dailyBonusPopup == null);
	}

	[Fact]
	public void LobbyRooms()
	{
		LoginAsGuest();
		var rooms = DataManager.instance.roomDatas;
		Lobby lobby = DisplayManager.instance.lobby;
		// As many Next clicks as there are rooms make a full turn back to the starting room.
		for (int i = 0; i < rooms.Count; i++)
		{
			Host.Click(Lobby + "/NextButton");
			Host.Frame();
		}
		Assert.Equal(DataManager.instance.availRoomIndex, lobby.currentRoomIndex);
		Host.Click(Lobby + "/PrevButton");
		Host.Frame();
		// One Prev wraps back from the start: with start 0 and 4 rooms that is (0 - 1 + 4) % 4 =
		// 3.
		int last = (DataManager.instance.availRoomIndex - 1 + rooms.Count) % rooms.Count;
		Assert.Equal(last, lobby.currentRoomIndex);
		while (lobby.currentRoomIndex != 0)
		{
			Host.Click(Lobby + "/PrevButton");
			Host.Frame();
		}
		// Prev at index 0 wraps to the last room, whose minimum level is above the guest's.
		Host.Click(Lobby + "/PrevButton");
		Host.Frame();
		RoomData room = rooms[rooms.Count - 1];
		Assert.Equal(rooms.Count - 1, lobby.currentRoomIndex);
		Assert.Equal(Localization.Get("Lobby.Rule" + room.rules), Label(Lobby + "/RuleText"));
		// The price shows twice the bet, and the entry fee the bet itself.
		Assert.Contains(StringUtil.GetChipString(room.bet * 2), Label(Lobby + "/PlayNowButton/PriceText"));
		Assert.Contains(StringUtil.GetChipString(room.bet), Label(Lobby + "/PlayNowButton/EntryFeeText"));
		Assert.Contains(room.minLevel.ToString(), Label(Lobby + "/PlayNowButton/LevelText"));
		Assert.True(room.minLevel > DataManager.instance.myUserData.level);
		Assert.False(GameObject.Find(Lobby + "/PlayNowButton").GetComponent<UIButton>().isEnabled);
		// A disabled button takes no click.
		Host.Click(Lobby + "/PlayNowButton");
		Host.Run(0.5f);
		Assert.True(Active(Lobby) && !Game.isOfflineGame && DisplayManager.instance.shopPopup == null);
	}

	[Fact]
	public void Ping()
	{
		LoginAsGuest();
		PingManager.pingDiffs.Clear();
		// Waits up to 10 seconds for two fresh samples, each between 0 and 2000 ms.
		Until(() => PingManager.pingDiffs.Count >= 2, 10);
		Assert.All(PingManager.pingDiffs, d => Assert.InRange(d, 0, 2000));
	}
}

public class NoServerTests : ClientTest
{
	public NoServerTests() : base(false) { }

	[Fact]
	public void NoServer()
	{
		// Without a server the disconnect alert appears at start.
		Until(() => DisplayManager.instance.infoPopup != null);
		string popup = Host.PathOf(DisplayManager.instance.infoPopup.gameObject);
		Assert.Equal(Localization.Get("Lobby.Alert.Disconnect"), Label(popup + "/StaticInfoText"));
		// Starting the server before OK is clicked lets the retry reach the welcome screen.
		StartServer();
		Host.Click(popup + "/OkButton");
		Until(() => Active(Welcome + "/GuestButton"));
	}
}
