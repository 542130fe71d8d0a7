/*
 * Runs the client through its friend features against the in-process server: Facebook and guest
 * login, profiles, friend requests, the friends list, challenges, the weekly leaderboard and the
 * daily bonus. Server users are made with Seed before the client logs in. Remote players are
 * ProtocolClient connections that send numbered messages and wait for the ones the client sends
 * them. Each test clicks through scene paths and waits with Until for the client's state, then
 * checks labels and the server's stored users. The last two tests call client methods directly
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Server;
using UnityEngine;
using Xunit;

public class FriendsTests : ClientTest
{
	/// <summary>
	/// The Facebook id the client logs in with; LoginFacebook puts it in the profile, and other
	/// tests seed it or look it up on the server.
	/// </summary>
	const string Me = "1001";

	void LoginFacebook(string friends = "[]")
	{
		// The profile is JSON text holding this id, a name and the given friends array, which is
		// empty by default.
		FB.Profile = "{\"id\":\"" + Me + "\",\"name\":\"Ann Smith\",\"friends\":" + friends + "}";
		Until(() => Active(Welcome + "/FacebookButton"));
		Host.Click(Welcome + "/FacebookButton");
		Until(() => Active(Lobby) && DataManager.instance.myUserData != null);
	}

	// A server user made before the client logs in (the client's own Facebook user, a friend, a leaderboard entry).
	User Seed(string id, long chips = 1000, params string[] friends)
	{
		lock (server.Sync)
		{
			// Finds the user or makes one: "-7" gets the name "Player 7", and ids that start with
			// a dash get userType 0, all others 1.
			User u = server.Find(id) ?? (server.Users[id] = new User { id = id, name = "Player " + id.Trim('-'), lastSeen = PoolServer.Now(), userType = id.StartsWith("-") ? 0 : 1 });
			u.chips = chips;
			// Each friend goes through Seed with the default chips, so a friend seeded earlier
			// with other chips drops back to 1000. The friendship is added on both sides, and the
			// recursive call takes the same lock again, which C# allows on one thread.
			foreach (string f in friends) { u.friends.Add(f); Seed(f).friends.Add(id); }
			return u;
		}
	}

	// The weekly list comes over HTTP when the lobby starts; the popup reads it.
	static string OpenTop25()
	{
		Until(() => DataManager.instance.top25Weekly != null);
		Host.Click(Lobby + "/Top25Button");
		return PopupPath(DisplayManager.instance.top25Popup);
	}

	static string PopupPath(Component popup) { return Host.PathOf(popup.gameObject); }

	// Friend items share one name; the test names the one it clicks.
	static string ItemPath(string userId)
	{
		// First throws when the popup holds no item for this user, so a missing friend fails the
		// test here.
		FriendItem item = DisplayManager.instance.playWithFriendsPopup.gameObject.GetComponentsInChildren<FriendItem>().First(i => i.friendData.userId == userId);
		item.name = "Friend" + userId;
		return Host.PathOf(item.gameObject);
	}

	static string Shown(FriendItem item)
	{
		// Joins the names of the active parts in this fixed order, so "PlayingText,RemoveButton"
		// means exactly those two are shown and the rest are hidden.
		return string.Join(",", new Component[] { item.challengeButton, item.challengedButton, item.playingText, item.offlineText, item.inviteButton, item.removeButton }
			.Where(c => c.gameObject.activeSelf).Select(c => c.name));
	}

	[Fact]
	public void FacebookLogin()
	{
		// The base constructor cleared the profile, so this first attempt hides the guest button
		// while it runs and then ends back at the welcome view with no Facebook session.
		Until(() => Active(Welcome + "/FacebookButton"));
		Host.Click(Welcome + "/FacebookButton");
		Assert.False(Active(Welcome + "/GuestButton"));
		Until(() => Active(Welcome + "/GuestButton") && Active(Welcome + "/FacebookButton"));
		Assert.False(FB.IsLoggedIn);

		// Profile fetched lately: the login goes without Facebook data, the unknown user gets error 2, the client sends it.
		StorageUtil.SetFbInfoTime(Me, DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond);
		LoginFacebook();
		Assert.Equal(Me, DataManager.instance.myUserData.userId);
		Assert.False(DataManager.instance.isGuest);
		Assert.Equal(PoolServer.USER_FACEBOOK, ServerUser(Me).userType);
		// The lobby shows the first name followed by the last name's initial and a dot.
		Assert.Equal("Ann S.", Label(Lobby + "/PlayerProfile/NameText"));
	}

	[Fact]
	public void Profile()
	{
		using ProtocolClient stranger = ProtocolClient.Guest(tcpPort);
		// With 5000 chips the stranger ranks above -7 (3000) and -50 (1000), so the stranger fills
		// the first slot of the weekly list opened later.
		Seed(stranger.Id, 5000);
		Seed("-7", 3000);
		Seed("-50", 1000, "-7");
		// Saving -50 as the stored id makes the guest login return as this seeded user, who
		// already has -7 as a friend.
		StorageUtil.WriteUserId("-50");
		LoginAsGuest();

		Host.Click(Lobby + "/PlayerProfile");
		Until(() => DisplayManager.instance.profilePopup != null);
		string popup = PopupPath(DisplayManager.instance.profilePopup);
		// The client's own profile offers the chip and money panels and neither friend button.
		Assert.True(Active(popup + "/ChipPanel/ChipButton") && Active(popup + "/MoneyPanel/MoneyButton"));
		Assert.False(Active(popup + "/AddFriendButton") || Active(popup + "/RemoveFriendButton"));
		Host.Click(popup + "/ChipPanel/ChipButton");
		// The chip button replaces the profile popup with the shop.
		Until(() => DisplayManager.instance.shopPopup != null && DisplayManager.instance.profilePopup == null);
		DisplayManager.instance.HideShopPopup();

		Host.Click(OpenTop25() + "/PlayerProfile1");
		Until(() => DisplayManager.instance.profilePopup != null);
		popup = PopupPath(DisplayManager.instance.profilePopup);
		Assert.Equal(stranger.Id, DisplayManager.instance.profilePopup.playerProfile.userId);
		Assert.True(Active(popup + "/AddFriendButton"));
		Assert.False(Active(popup + "/RemoveFriendButton") || Active(popup + "/ChipPanel"));
		Host.Click(popup + "/BackButton");

		Host.Click(Lobby + "/PlayWithFriendsButton");
		Host.Click(ItemPath("-7") + "/PlayerProfile");
		Until(() => DisplayManager.instance.profilePopup != null);
		popup = PopupPath(DisplayManager.instance.profilePopup);
		// A friend's profile offers removal. Removing clears the friend on the client and empties
		// -50's list on the server.
		Assert.True(Active(popup + "/RemoveFriendButton"));
		Assert.False(Active(popup + "/AddFriendButton"));
		Host.Click(popup + "/RemoveFriendButton");
		Until(() => DataManager.instance.getFriend("-7") == null);
		Assert.Empty(ServerUser("-50").friends);
	}

	[Fact]
	public void FriendRequest()
	{
		using ProtocolClient b = ProtocolClient.Guest(tcpPort), c = ProtocolClient.Guest(tcpPort);
		Seed(b.Id, 5000);
		LoginAsGuest();
		string me = DataManager.instance.myUserData.userId;

		// Not allowed in settings: no popup.
		SettingsManager.settings.friendRequest = false;
		// 3006 carries a friend request, and the client answers with 3008, whose result tells
		// whether it was accepted.
		b.Send(3006, new JsonObject { ["userId"] = me });
		// Runs the client for a while with no condition, since nothing is expected to appear.
		Host.Run(1);
		Assert.Null(DisplayManager.instance.friendRequestPopup);
		SettingsManager.settings.friendRequest = true;

		b.Send(3006, new JsonObject { ["userId"] = me });
		Until(() => DisplayManager.instance.friendRequestPopup != null);
		string popup = PopupPath(DisplayManager.instance.friendRequestPopup);
		Assert.Equal(Localization.Get("FriendRequestPopup.TitleFriend"), Label(popup + "/TitleText"));
		Host.Click(popup + "/NoButton");
		Assert.False((bool)b.Wait(3008)["data"]["result"]);

		c.Send(3006, new JsonObject { ["userId"] = me });
		Until(() => DisplayManager.instance.friendRequestPopup != null);
		Host.Click(PopupPath(DisplayManager.instance.friendRequestPopup) + "/YesButton");
		Assert.True((bool)c.Wait(3008)["data"]["result"]);
		Until(() => DataManager.instance.getFriend(c.Id) != null);

		// The client asks from the stranger's profile (top of the leaderboard); the answer comes back.
		DisplayManager.instance.HideFriendRequestPopup();
		// b was seeded with 5000 chips and heads the weekly list, so PlayerProfile1 is b's
		// profile.
		Host.Click(OpenTop25() + "/PlayerProfile1");
		Until(() => DisplayManager.instance.profilePopup != null);
		Host.Click(PopupPath(DisplayManager.instance.profilePopup) + "/AddFriendButton");
		// The request b receives carries the client's own id.
		Assert.Equal(me, (string)b.Wait(3006)["data"]["userId"]);
		b.Send(3008, new JsonObject { ["userId"] = me, ["result"] = true });
		Until(() => DataManager.instance.getFriend(b.Id) != null);
		Assert.Equal(Localization.Get("FriendRequestPopup.ResponseOk"), Label(PopupPath(DisplayManager.instance.friendRequestPopup) + "/TitleText"));
		Assert.Contains(me, ServerUser(b.Id).friends);
		Assert.Contains(b.Id, ServerUser(me).friends);
	}

	[Fact]
	public void FriendsList()
	{
		// -8 never connects, so its item shows offline.
		Seed(Me, 1000, "-8");
		using ProtocolClient online = ProtocolClient.Facebook(tcpPort, httpPort, "1002", "Bob Jones"), p = ProtocolClient.Guest(tcpPort), q = ProtocolClient.Guest(tcpPort);
		// p's id exists only once p has connected, so it is added as a friend here. This also sets
		// p's chips to 1000; q only serves as p's table partner.
		Seed(Me, 1000, p.Id);
		// Seating p and q at a table makes p show as playing.
		lock (server.Sync) server.MakeTable(server.Find(p.Id), server.Find(q.Id), -1, 0, PoolServer.RULE_NORMAL);
		// 1002 has a server user and is online, while no server user exists for 1003, so 1003 can
		// only be invited.
		LoginFacebook("[{\"id\":\"1002\",\"name\":\"Bob Jones\"},{\"id\":\"1003\",\"name\":\"Carl Longname Person\"}]");
		Host.Click(Lobby + "/PlayWithFriendsButton");
		Until(() => DisplayManager.instance.playWithFriendsPopup != null);
		Dictionary<string, FriendItem> items = DisplayManager.instance.playWithFriendsPopup.gameObject.GetComponentsInChildren<FriendItem>().ToDictionary(i => i.friendData.userId);
		// Four items: the two Facebook friends plus the server friends p and -8.
		Assert.Equal(4, items.Count);
		Assert.Equal("ChallengeButton", Shown(items["1002"]));
		Assert.Equal("PlayingText,RemoveButton", Shown(items[p.Id]));
		Assert.Equal("OfflineText,RemoveButton", Shown(items["-8"]));
		Assert.Equal("InviteButton", Shown(items["1003"]));
		// A three-word name shows as its first word followed by the last word's initial.
		Assert.Equal("Carl P.", ((FriendItemM)items["1003"]).playerProfile.nameText.text);

		// Live status: the friend leaves, then comes back.
		online.Dispose();
		Until(() => Shown(items["1002"]) == "OfflineText");
		using ProtocolClient again = ProtocolClient.Facebook(tcpPort, httpPort, "1002", "Bob Jones");
		Until(() => Shown(items["1002"]) == "ChallengeButton");

		Host.Click(ItemPath("-8") + "/RemoveButton");
		Until(() => ServerUser("-8").friends.Count == 0);
		Assert.Null(DataManager.instance.getFriend("-8"));
		// The removed friend's item leaves the popup, so four items become three.
		Assert.Equal(3, DisplayManager.instance.playWithFriendsPopup.gameObject.GetComponentsInChildren<FriendItem>().Length);

		Host.Click(ItemPath("1003") + "/InviteButton");
		// The invite leaves the lobby and closes the popup at once; the lobby comes back later.
		Assert.False(Active(Lobby));
		Assert.Null(DisplayManager.instance.playWithFriendsPopup);
		Until(() => Active(Lobby));
	}

	[Fact]
	public void Challenge()
	{
		using ProtocolClient b = ProtocolClient.Guest(tcpPort);
		// Makes b a friend of -50 on both sides and sets b's chips to 1000.
		Seed("-50", 1000, b.Id);
		StorageUtil.WriteUserId("-50");
		LoginAsGuest();
		Host.Click(Lobby + "/PlayWithFriendsButton");
		Until(() => DisplayManager.instance.playWithFriendsPopup != null);
		string item = ItemPath(b.Id);
		Host.Click(item + "/ChallengeButton");
		UIButton challenged = GameObject.Find(item + "/ChallengedButton").GetComponent<UIButton>();
		Assert.True(challenged.enabled && !challenged.isEnabled); // shown, taking no clicks
		// 1021 carries a challenge; the one b receives names -50 as the sender.
		JsonObject request = b.Wait(1021);
		Assert.Equal("-50", (string)request["data"]["requestFrom"]["uid"]);
		// An answer of 0 makes the client close the friends popup and show the cancel response
		// title.
		b.Send(1022, new JsonObject { ["answer"] = 0 });
		Until(() => DisplayManager.instance.friendRequestPopup != null);
		Assert.Null(DisplayManager.instance.playWithFriendsPopup);
		string popup = PopupPath(DisplayManager.instance.friendRequestPopup);
		Assert.Equal(Localization.Get("FriendRequestPopup.ResponseCancel"), Label(popup + "/TitleText"));
		Host.Click(popup + "/OkButton");

		// The friend challenges: no popup unless game requests are allowed; the client accepts → both at a friend table.
		SettingsManager.settings.gameRequest = false;
		// Only the gameRequest setting changes between this message and the next, so that setting
		// alone decides whether the popup shows.
		b.Send(1021, new JsonObject { ["requestTo"] = "-50" });
		Host.Run(1);
		Assert.Null(DisplayManager.instance.friendRequestPopup);
		SettingsManager.settings.gameRequest = true;
		b.Send(1021, new JsonObject { ["requestTo"] = "-50" });
		Until(() => DisplayManager.instance.friendRequestPopup != null);
		popup = PopupPath(DisplayManager.instance.friendRequestPopup);
		Assert.Equal(Localization.Get("FriendRequestPopup.TitleGame"), Label(popup + "/TitleText"));
		Host.Click(popup + "/YesButton");
		Until(() => Active("Game") && Active("UI Root/TableUIM"));
		Assert.False(Active(Lobby));
		// Accepting seats both players: b is told of room -1, and the server's record for -50
		// agrees.
		Assert.Equal(-1, (int)b.Wait(1005)["data"]["roomId"]);
		lock (server.Sync) Assert.Equal(-1, server.Find("-50").table.roomId);
	}

	[Fact]
	public void Leaderboard()
	{
		// Users -11 to -15 get 1500 to 3500 chips in steps of 500; with the logging-in guest that
		// makes six entries.
		for (int i = 1; i <= 5; i++) Seed("-" + (10 + i), 1000 + i * 500);
		LoginAsGuest();
		string popup = OpenTop25();
		// Only the first nine characters of the top name are checked.
		Assert.Equal("Player 1.", Label(popup + "/PlayerProfile1/NameText").Substring(0, 9));
		// The first three slots show the three highest seeded amounts, formatted with the client's
		// chip string.
		Assert.Equal(new long[] { 3500, 3000, 2500 }.Select(c => "$" + StringUtil.GetChipString(c)), new[] { 1, 2, 3 }.Select(i => Label(popup + "/PlayerProfile" + i + "/ChipText")));
		Top25ItemM[] rows = DisplayManager.instance.top25Popup.gameObject.GetComponentsInChildren<Top25ItemM>();
		// The rows after the three profile slots continue the ranking at 4.
		Assert.Equal(new[] { "4", "5", "6" }, rows.Select(r => r.rankText.text));
		Host.Click(popup + "/BackButton");
		Assert.Null(DisplayManager.instance.top25Popup);
	}

	[Fact]
	public void DailyBonusShare()
	{
		// Moves the last visit back 2 * 24 * 3600 = 172800 seconds, two days, which the test
		// relies on for the daily bonus popup to appear.
		Seed(Me).lastSeen -= 2 * 24 * 3600;
		LoginFacebook();
		Until(() => DisplayManager.instance.dailyBonusPopup != null);
		string popup = PopupPath(DisplayManager.instance.dailyBonusPopup);
		// Sharing leaves the lobby and closes the bonus popup at once; the lobby comes back later.
		Host.Click(popup + "/FacebookButton");
		Assert.False(Active(Lobby));
		Assert.Null(DisplayManager.instance.dailyBonusPopup);
		Until(() => Active(Lobby));
	}

	/// <summary>
	/// Stores every message instead of sending it, while closing is passed on to the wrapped
	/// socket.
	/// </summary>
	class Recorder : ISocket
	{
		public ISocket inner;
		public List<string> sent = new List<string>();
		public void SendData(string data) { lock (sent) sent.Add(data); }
		public void Close() { inner.Close(); }
	}

	[Fact]
	public void FacebookProfileParsing()
	{
		Until(() => Active(Welcome));
		// The socket is swapped once the welcome view is up, so what the callback sends is
		// captured.
		Recorder socket = new Recorder { inner = ConnectionManager.socket };
		ConnectionManager.socket = socket;
		// Callback is private, so it is looked up and invoked through reflection.
		var callback = typeof(FacebookUtils).GetMethod("Callback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
		// The first profile has no gender or locale and one friend under friends.data; the second
		// has both fields and no friends.
		callback.Invoke(null, new object[] { new FBResult("{\"id\":\"5\",\"name\":\"Al Bo\",\"first_name\":\"Al\",\"last_name\":\"Bo\",\"friends\":{\"data\":[{\"id\":\"6\",\"name\":\"Cy Do\"}]}}") });
		callback.Invoke(null, new object[] { new FBResult("{\"id\":\"7\",\"name\":\"Ed Fa\",\"first_name\":\"Ed\",\"last_name\":\"Fa\",\"gender\":\"male\",\"locale\":\"tr_TR\"}") });
		Until(() => socket.sent.Count == 2);
		// Each message's data field is decompressed and parsed, then sorted by uid so that 5 comes
		// before 7.
		JsonNode[] fb = socket.sent.Select(s => JsonNode.Parse(PoolServer.Decompress((string)JsonNode.Parse(s)["data"]))).OrderBy(l => (string)l["uid"]).Select(l => l["facebookData"]).ToArray();
		// A missing gender gives an empty sex, and a missing locale gives en_US.
		Assert.Equal(("", "en_US", "Al", 1), ((string)fb[0]["sex"], (string)fb[0]["locale"], (string)fb[0]["firstName"], fb[0]["installedFriends"].AsArray().Count));
		Assert.Equal("6", (string)fb[0]["installedFriends"][0]["id"]);
		Assert.Equal(("male", "tr_TR", 0), ((string)fb[1]["sex"], (string)fb[1]["locale"], fb[1]["installedFriends"].AsArray().Count));
	}

	[Fact]
	public void DataManagerFriendList()
	{
		Until(() => Active(Welcome));
		// Installed friends get 10 to 200 chips in steps of 10 and the others get 15 to 105,
		// always ending in 5, so no two tie and the sorted order is fixed.
		List<FriendData> installed = Enumerable.Range(1, 20).Select(i => new FriendData { userId = "i" + i, userName = "In Stalled" + i, chips = i * 10 }).ToList();
		List<FriendData> notInstalled = Enumerable.Range(1, 10).Select(i => new FriendData { userId = "n" + i, userName = "Not Yet Installed", chips = i * 10 + 5 }).ToList();
		DataManager.instance.setFriends(installed, notInstalled);
		List<FriendData> friends = DataManager.instance.friends;
		Assert.Equal(30, friends.Count);
		Assert.Equal(friends.OrderByDescending(f => f.chips).Select(f => f.userId), friends.Select(f => f.userId));
		// The not-installed friends' shared three-word name is shortened to its first word and the
		// last word's initial, and each is marked as a Facebook friend.
		Assert.All(friends.Where(f => f.userId[0] == 'n'), f => Assert.Equal(("Not I.", true, false), (f.userName, f.isFacebookFriend, f.isInstalled)));
		Assert.All(friends.Where(f => f.userId[0] == 'i'), f => Assert.True(f.isInstalled));
		List<FooterItemData> top = DataManager.instance.top25Friends;
		// The top list takes the first 25 of the 30 sorted friends, ranked 1 to 25.
		Assert.Equal(Enumerable.Range(1, 25), top.Select(t => t.rank));
		Assert.Equal(friends.Take(25).Select(f => f.userId), top.Select(t => t.userId));
	}
}
