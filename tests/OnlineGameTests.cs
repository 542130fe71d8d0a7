using System;
using System.Linq;
using System.Text.Json.Nodes;
using Server;
using UnityEngine;
using Xunit;

/// <summary>
/// The online game jobs: the real client against a second player (ProtocolClient) at one table.
/// </summary>
public class OnlineGameTests : ClientTest
{
	const string TableUI = "UI Root/TableUIM";
	ProtocolClient peer;

	string MyId { get { return DataManager.instance.myUserData.userId; } }

	// The client presses play in its lobby room and the peer asks quick play in the same room; the first to ask opens.
	void Meet(bool peerFirst = false, bool waitStart = true)
	{
		int room = DisplayManager.instance.lobby.currentRoomData.roomId;
		peer = ProtocolClient.Guest(tcpPort);
		lock (server.Sync)
			ServerUser(peer.Id).level = ServerUser(MyId).level;
		if (peerFirst)
		{
			peer.Send(1003, new JsonObject { ["roomId"] = room });
			Got(1003);
		}
		Host.Click(Lobby + "/PlayNowButton");
		if (!peerFirst)
		{
			Until(() => { lock (server.Sync) return server.Queues.Values.Any(q => q.Count > 0); });
			peer.Send(1003, new JsonObject { ["roomId"] = room });
		}
		Got(1005);
		Until(() => !Game.isOfflineGame && Game.game.TurnData != null);
		if (waitStart)
			Until(() => DisplayManager.instance.gameStartPopup == null);
	}

	// A returning player: a first-timer would get the tutorial, which holds back the table messages.
	void Login()
	{
		LoginAsGuest();
		DataManager.instance.myUserData.lastSeen = 1;
	}

	JsonObject Got(int command, Func<JsonNode, bool> match = null)
	{
		JsonObject p = null;
		Until(() => (p = peer.Take(command, r => match == null || match(r["data"]))) != null);
		return p["data"].AsObject();
	}

	Server.Table ServerTable { get { return ServerUser(MyId).table; } }

	// The peer, in turn, reports its shot; the client waits for the next turn.
	void PeerEnds(int faul, JsonArray positions, params int[] balls)
	{
		int turnId;
		lock (server.Sync)
		{
			Server.Table t = ServerTable;
			turnId = t.turnId;
			positions = positions ?? new JsonArray(t.positions.Where(b => !t.inBalls.Contains((int)b["ballId"]) && !balls.Contains((int)b["ballId"])).Select(b => b.DeepClone()).ToArray());
		}
		peer.Send(5003, new JsonObject { ["turnId"] = turnId, ["faulType"] = faul, ["positions"] = positions,
			["inBalls"] = new JsonArray(balls.Select(b => (JsonNode)new JsonObject { ["ballId"] = b, ["holeId"] = 2 }).ToArray()) });
		Until(() => Game.game.TurnData == null || Game.game.TurnData.turnId > turnId || DisplayManager.instance.gameEndPopup != null);
	}

	static string Message { get { return DisplayManager.instance.messagePanel.messageText.text; } }

	string Me { get { return DisplayManager.instance.tableUI.getProfile(MyId).nameText.text; } }
	string Him { get { return DisplayManager.instance.tableUI.getProfile(peer.Id).nameText.text; } }

	[Fact]
	public void Matchmaking()
	{
		Login();
		Meet(false, false);
		string p = Host.PathOf(DisplayManager.instance.gameStartPopup.gameObject);
		Assert.Equal(StringUtil.GetNameString(ServerUser(MyId).name), Label(p + "/PlayerProfile1/NameText"));
		Assert.Equal(StringUtil.GetNameString(ServerUser(peer.Id).name), Label(p + "/PlayerProfile2/NameText"));
		Assert.Equal("1K", Label(p + "/PrizePanel/PrizeText"));
		Assert.True(Active(p + "/TimerPanel/Number3"));
		Until(() => Active(p + "/TimerPanel/Number1"));
		Until(() => DisplayManager.instance.gameStartPopup == null);
		Assert.Equal(StringUtil.GetNameString(ServerUser(MyId).name), Label(TableUI + "/PlayerProfile1/NameText"));
		Assert.Equal(StringUtil.GetNameString(ServerUser(peer.Id).name), Label(TableUI + "/PlayerProfile2/NameText"));
		Assert.Equal("$500", Label(TableUI + "/PlayerProfile2/ChipText"));
		Assert.Equal("1K", Label(TableUI + "/PrizeText"));
		Assert.False(Game.isOfflineGame || ConnectionManager.instance.IsInvoking("onCommandTimerTick") || Active(Lobby));
		Assert.True(Game.isMyTurn);
	}

	static void Mouse(float x, float z, bool down)
	{
		MouseAt(x, z, down);
		Host.Run(0.1f);
	}

	[Fact]
	public void MyTurn()
	{
		Login();
		Meet();
		Vector3 ball = Table.whiteBall.transform.position;
		// Aiming: the cue turns with the mouse (kept at the same distance: no pull) and its angle goes to the opponent.
		Mouse(ball.x - 2, ball.z, true);
		Mouse(ball.x - 1.732f, ball.z + 1, true);
		Mouse(ball.x - 1.732f, ball.z + 1, false);
		float angle = Game.game.table.myCue.transform.eulerAngles.y;
		Assert.Equal(angle, (float)Got(5006)["angle"], 1);

		// Spin: press the popup right of its centre and release.
		Host.Click(TableUI + "/SpinButton");
		string spin = Host.PathOf(DisplayManager.instance.spinPopup.gameObject);
		Host.SetMouse(640 + 50, 360, false);
		Host.Press(spin);
		Host.Run(0.1f);
		Host.Release(spin);
		Assert.Null(DisplayManager.instance.spinPopup);
		Assert.Equal(2 / 3f, DisplayManager.instance.tableUI.spinInteraction.Spin.x, 2);
		Assert.Equal(2 / 3f, (float)Got(5008, d => d["spin"]["x"] != null)["spin"]["x"], 2);

		// The shot: press, pull back, release → the hit, its simulation, and the end of turn with the cue ball's new place.
		int turnId = Game.game.TurnData.turnId;
		Mouse(ball.x - 2, ball.z, true);
		for (int i = 1; i <= 4; i++)
			Mouse(ball.x - 2 - i * 0.5f, ball.z, true);
		Mouse(ball.x - 4, ball.z, false);
		Assert.Equal(turnId, (int)Got(5001)["turnId"]);
		JsonObject shot = Got(5002, d => d["hit"] != null);
		Assert.Equal(MyId, (string)shot["userId"]);
		Assert.NotNull(shot["simulation"]["movements"][0]);
		// The end of turn reports where the shot left the balls and which went in.
		Until(() => Game.game.TurnData.turnState == TurnState.WAITING_END, 30);
		var after = Game.game.table.ballPositions;
		var inBalls = Game.game.table.Balls.Where(b => b.inHole && b.ballId != 0).Select(b => b.ballId).ToList();
		Assert.False(after.Any(b => b.ballId == 0 && b.x == ball.x && b.z == ball.z));
		Got(5004, d => (int)d["turnPrint"]["turnId"] > turnId);
		lock (server.Sync)
		{
			Assert.Equal(after.Select(b => b.ballId), ServerTable.positions.Select(b => (int)b["ballId"]));
			Assert.All(after, b => Assert.Equal(b.x, (float)ServerTable.positions.First(p => (int)p["ballId"] == b.ballId)["x"], 0.5f));
			Assert.Equal(inBalls, ServerTable.inBalls);
		}
	}

	[Fact]
	public void OpponentsTurn()
	{
		Login();
		Meet(true);
		Assert.False(Game.isMyTurn);
		Table table = Game.game.table;
		peer.Send(5006, new JsonObject { ["angle"] = 30 });
		Until(() => Mathf.Abs(table.opponentCue.transform.eulerAngles.y - 30) < 1);
		peer.Send(5006, new JsonObject { ["angle"] = 200 });
		Until(() => Mathf.Abs(table.opponentCue.transform.eulerAngles.y - 200) < 1);
		// From 200° to 10° the cue takes the shorter way, through 0°.
		peer.Send(5006, new JsonObject { ["angle"] = 10 });
		Until(() =>
		{
			float y = table.opponentCue.transform.eulerAngles.y;
			Assert.True(y > 199 || y < 11, "the cue turned the long way: " + y);
			return Mathf.Abs(y - 10) < 1;
		});
		foreach (int angle in new[] { 180, 350 })
		{
			peer.Send(5006, new JsonObject { ["angle"] = angle });
			Until(() => Mathf.Abs(table.opponentCue.transform.eulerAngles.y - angle) < 1);
		}
		// After more than a turn and a half one way, 350° to 0° is still the short +10°.
		peer.Send(5006, new JsonObject { ["angle"] = 0 });
		Until(() =>
		{
			float y = table.opponentCue.transform.eulerAngles.y;
			Assert.True(y > 349 || y < 11, "the cue turned the long way: " + y);
			return y < 1 || y > 359;
		});
		peer.Send(5008, new JsonObject { ["spin"] = new JsonObject { ["x"] = 0.5, ["y"] = -0.5 } });
		Until(() => DisplayManager.instance.tableUI.spinInteraction.Spin == new Vector3(0.5f, -0.5f, 0));
		peer.Send(5007, new JsonObject { ["position"] = new JsonObject { ["x"] = -7, ["z"] = 1 } });
		Until(() => Mathf.Abs(Table.whiteBall.transform.position.x + 7) + Mathf.Abs(Table.whiteBall.transform.position.z - 1) < 0.05f);

		// The shot: the hit, then the simulation the client replays; it answers with an empty end of turn.
		peer.Send(5001, new JsonObject { ["turnId"] = Game.game.TurnData.turnId, ["position"] = new JsonObject { ["x"] = -7, ["z"] = 1 } });
		Until(() => Game.game.TurnData.turnState == TurnState.WAITING_ANIMATION);
		JsonArray movements = new JsonArray { new JsonObject { ["ballId"] = 0, ["m"] = new JsonArray(
			new JsonObject { ["c"] = 10, ["p"] = new JsonObject { ["x"] = -5, ["z"] = 1 }, ["v"] = new JsonObject { ["x"] = 1 } },
			new JsonObject { ["c"] = 10, ["p"] = new JsonObject { ["x"] = -5, ["z"] = 1 }, ["v"] = new JsonObject { ["x"] = 1 } }, // a repeated count does not hold up the rest
			new JsonObject { ["c"] = 20, ["p"] = new JsonObject { ["x"] = -3, ["z"] = 1 } }) } };
		for (int i = 1; i < 16; i++) movements.Add(null);
		peer.Send(5002, new JsonObject { ["hit"] = new JsonObject { ["direction"] = new JsonObject { ["x"] = 1 }, ["magnitude"] = 0.2 },
			["simulation"] = new JsonObject { ["movements"] = movements } });
		Until(() => Game.game.TurnData.turnState == TurnState.GAME_ANIMATION);
		Assert.False(table.opponentCue.gameObject.activeSelf);
		Until(() => Game.game.TurnData.turnState == TurnState.WAITING_END, 20);
		Assert.True(Table.whiteBall.transform.position.x > -3.5f);
		PeerEnds(-1, new JsonArray(new JsonObject { ["ballId"] = 0, ["x"] = Table.whiteBall.transform.position.x, ["z"] = 1 }));
		Assert.True(Game.isMyTurn && Game.game.playingEnabled);
	}

	[Fact]
	public void Fouls()
	{
		Login();
		Meet(true);
		// Cue ball and black in on the break: the turn passes with that foul, both balls come back, ball in hand.
		PeerEnds((int)FaulType.OPENING_WHITE_BLACK_IN, null, 0, 8);
		Assert.True(Game.isMyTurn);
		Assert.Equal(string.Format(StringConstants.FAUL_TYPE_MESSAGES[7], Him, Me), Message);
		Assert.Equal(HitType.BALL_HAND, Game.game.table.freeBall.hitType);
		Assert.True(Game.game.table.freeBall.visible && !Table.whiteBall.inHole && !Game.game.table.Balls[8].inHole);
		lock (server.Sync)
			Assert.True(ServerTable.playing && !ServerTable.inBalls.Contains(8));

		// Each foul of the next turn names the right players; the turn player is the client.
		for (int f = 0; f < 8; f++)
		{
			TurnChangeCmd cmd = new TurnChangeCmd { turnData = new TurnData { userId = MyId, turnId = 100 + f, ballType = BallType.STRIPED }, faulType = (FaulType)f,
				inBalls = new int[0], ballPositions = Game.game.table.ballPositions };
			Game.game.turnChange(cmd);
			string expected = string.Format(StringConstants.FAUL_TYPE_MESSAGES[f], f == 0 || f == 2 || f == 6 ? Me : Him, f == 3 ? StringConstants.BALL_TYPES[0] : Me, Me);
			Assert.Equal(expected, Message);
		}
	}

	[Fact]
	public void BlackHoleRooms()
	{
		LoginAsGuest();
		string id = MyId;
		Host.Run(0.5f); // the lobby's sends go out before the socket closes
		Quit();
		Assert.False(ConnectionManager.showDisconnectPopup); // quitting is no lost connection
		lock (server.Sync)
			ServerUser(id).level = 2;
		StartClient();
		Login();
		Assert.Equal(RuleType.BLACK_HOLE, DisplayManager.instance.lobby.currentRoomData.rules);
		Meet(true);
		// The peer's first ball gives it the stripes; then all but the black and the 15 are in.
		PeerEnds(-1, null, 9);
		lock (server.Sync)
			ServerTable.inBalls.AddRange(new[] { 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 13, 14 });
		// The peer pockets its last ball and keeps the turn; only the black is left for it: the client sees the pick.
		PeerEnds(-1, null, 15);
		Assert.False(Game.isMyTurn);
		Assert.True(Game.game.isSelectingPocket);
		Assert.Equal(StringConstants.SELECTING_POCKET, Message);
		peer.Send(5009, new JsonObject { ["blackBallHoleId"] = 2, ["turnId"] = ServerTable.turnId });
		Until(() => Game.game.table.selectedPocketId == 2);
		Assert.True(Active("Game/Table/CallOnLastPocket2") && !Active("Game/Table/CallOnLastPocket3"));

		// A foul passes the turn: the client, with only the black left, picks its pocket before it may shoot.
		PeerEnds((int)FaulType.NO_HIT_BALL, null);
		Assert.True(Game.isMyTurn && Game.game.isSelectingPocket);
		Assert.False(Game.game.playingEnabled);
		Assert.True(Active("Game/Table/CallOnLastPocket0") && Active("Game/Table/CallOnLastPocket5"));
		Host.Click("Game/Table/HoleTrigger4");
		Assert.Equal(4, (int)Got(5009)["blackBallHoleId"]);
		Assert.True(Game.game.playingEnabled && !Game.game.isSelectingPocket);
		Assert.True(Active("Game/Table/CallOnLastPocket4") && !Active("Game/Table/CallOnLastPocket0"));
		lock (server.Sync)
			Assert.Equal(4, ServerTable.selectedPocket);
	}

	[Fact]
	public void GameEnd()
	{
		Login();
		lock (server.Sync)
			ServerUser(MyId).exp = 60;
		Meet(true);
		// The peer pots a stripe on the break, then the black before its stripes: the client wins.
		PeerEnds(-1, null, 9);
		PeerEnds(-1, null, 8);
		Until(() => DisplayManager.instance.gameEndPopup != null);
		GameEndPopup end = DisplayManager.instance.gameEndPopup;
		string p = Host.PathOf(end.gameObject);
		Assert.Equal(string.Format(Localization.Get("GameEndPopup.Title"), ServerUser(MyId).name), Label(p + "/TitleText"));
		Assert.True(end.winnerPanel1.activeSelf && !end.winnerPanel2.activeSelf);
		Assert.Equal("1K", Label(p + "/PrizeText"));
		Assert.Equal(StringUtil.GetNameString(ServerUser(peer.Id).name), Label(p + "/PlayerProfile2/NameText"));
		Assert.Equal("1/1", Label(p + "/StatisticPanel1/WinCountText"));
		Assert.Equal("0/1", Label(p + "/StatisticPanel2/WinCountText"));
		Assert.Equal(1500, DataManager.instance.myUserData.chips);
		Assert.Equal(2, DataManager.instance.myUserData.level);
		// A notice opens over the end popup, which stays and keeps the table from clicks when the notice closes.
		server.Operator("restart 5");
		Until(() => DisplayManager.instance.infoPopup != null);
		Host.Click(Host.PathOf(DisplayManager.instance.infoPopup.gameObject) + "/OkButton");
		Until(() => DisplayManager.instance.infoPopup == null);
		Assert.True(Active(p + "/PlayAgainButton"));
		Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), DisplayManager.instance.tableUI.gameObject.layer);

		// Play again: the peer asks, the client agrees → a new game.
		peer.Send(1007, new JsonObject { ["tableId"] = Game.game.tableInfo.tableId });
		Until(() => end.chatBaloon.baloon2.activeSelf);
		Assert.Equal(StringConstants.PLAY_AGAIN, end.chatBaloon.chatText2.text);
		Host.Click(p + "/PlayAgainButton");
		Until(() => DisplayManager.instance.gameEndPopup == null && DisplayManager.instance.gameStartPopup != null);
		Until(() => Game.game.gameId == 2 && DisplayManager.instance.gameStartPopup == null);
		Assert.Equal(1000, DataManager.instance.myUserData.chips);

		// The peer leaves the second game: the client wins and is told; return → lobby.
		peer.Send(1006, new JsonObject());
		Until(() => DisplayManager.instance.gameEndPopup != null && !DisplayManager.instance.gameEndPopup.playAgainButton.activeSelf);
		end = DisplayManager.instance.gameEndPopup;
		Until(() => end.chatBaloon.baloon2.activeSelf);
		Assert.Equal(StringConstants.DONT_PLAY_AGAIN, end.chatBaloon.chatText2.text);
		Host.Click(Host.PathOf(end.gameObject) + "/ReturnButton");
		Until(() => Active(Lobby) && !Active(TableUI) && DisplayManager.instance.gameEndPopup == null);
		Assert.Equal("$2K", Label(Lobby + "/ChipPanel/ChipText"));
		Assert.Equal("2", Label(Lobby + "/PlayerProfile/LevelText"));
	}

	[Fact]
	public void LeaveMidGame()
	{
		Login();
		Meet();
		Host.Click(TableUI + "/SettingsButton");
		Host.Click(Host.PathOf(DisplayManager.instance.settingsPanel.gameObject) + "/LeaveButton");
		string info = Host.PathOf(DisplayManager.instance.infoPopup.gameObject);
		Assert.Equal(StringConstants.CONFIRMATION_LEAVE_TABLE, Label(info + "/StaticInfoText"));
		Host.Click(info + "/YesButton");
		Until(() => Active(Lobby) && !Active(TableUI) && !Active("Game"));
		Assert.Equal(peer.Id, (string)Got(5005)["winnerUid"]);
		Assert.Equal(MyId, (string)Got(1006)["uid"]);
		Assert.Null(DisplayManager.instance.gameEndPopup);
	}

	[Fact]
	public void Chat()
	{
		Login();
		Meet(true);
		// In the second seat too, the local player has the first profile, where balloon 1 points.
		Assert.Same(DisplayManager.instance.tableUI.players[0], DisplayManager.instance.tableUI.getProfile(MyId));
		Host.Click(TableUI + "/ChatButton");
		Host.Click(Host.PathOf(DisplayManager.instance.chatPanel.gameObject) + "/ChatItem3");
		Assert.Null(DisplayManager.instance.chatPanel);
		Assert.Equal(3, (int)Got(1011, c => (string)c["fromUser"]["uid"] == MyId)["templateId"]);
		Until(() => DisplayManager.instance.chatBaloons != null && DisplayManager.instance.chatBaloons.baloon1.activeSelf);
		ChatBaloon baloons = DisplayManager.instance.chatBaloons;
		Assert.Equal(Localization.Get("ChatPanel.ChatItem3"), baloons.chatText1.text);
		peer.Send(1011, new JsonObject { ["templateId"] = 5 });
		Until(() => baloons.baloon2.activeSelf);
		Assert.Equal(Localization.Get("ChatPanel.ChatItem5"), baloons.chatText2.text);
		Host.Run(2);
		Assert.True(baloons.baloon2.activeSelf);
		Until(() => DisplayManager.instance.chatBaloons == null, 3);
	}

	[Fact]
	public void Tutorial()
	{
		TutorialScript.tutorialShowed = false;
		LoginAsGuest();
		Meet(false, false);
		Until(() => DisplayManager.instance.tutorialPanel != null);
		TutorialScript tutorial = DisplayManager.instance.tutorialPanel;
		Assert.True(tutorial.steps[0].activeSelf);
		Until(() => tutorial.steps[1].activeSelf && !tutorial.steps[0].activeSelf);
		Host.Click(Host.PathOf(tutorial.gameObject));
		Assert.False(tutorial.gameObject.activeSelf);
	}

	[Fact]
	public void FpsLog()
	{
		server.Config["timeForFpsLog"] = 2;
		Login();
		// The client asked for its config as it started, maybe before the server's was set: it asks again.
		DataManager.instance.getConfigData();
		Until(() => DataManager.CONFIG.timeForFpsLog == 2);
		Meet();
		Until(() => { lock (server.Sync) return server.FpsLogs.Count > 0; });
		lock (server.Sync)
			Assert.Contains(MyId, server.FpsLogs[0]);
	}

	TurnChangeCmd Turn(string uid, BallType type, params int[] inBalls)
	{
		TurnData last = Game.game.TurnData;
		return new TurnChangeCmd { turnData = new TurnData { userId = uid, turnId = last.turnId + 1, ballType = type, turnState = TurnState.WAITING_HIT, turnRemainingTime = 30 },
			faulType = FaulType.NO_FAUL, inBalls = inBalls, ballPositions = Game.game.table.ballPositions.FindAll(b => !inBalls.Contains(b.ballId)) };
	}

	static TableSimulationCmdIn Shot()
	{
		SimulationData simulation = new SimulationData();
		BallMovementData m = new BallMovementData(0);
		m.Add(new MovementData { count = 5, position = new Vector3(-2, 0, 2) });
		simulation.Add(m);
		return new TableSimulationCmdIn { hit = new WhiteBallHitData(Vector3.right, 0.1f), simulation = simulation };
	}

	[Fact]
	public void TurnRules()
	{
		Login();
		Meet();
		Game game = Game.game;
		BallsPanel panel = DisplayManager.instance.tableUI.ballPanel;

		// The groups are told once, as the client's own; the panel follows the first player's group.
		game.turnChange(Turn(peer.Id, BallType.STRIPED, 9));
		Assert.Equal(string.Format(StringConstants.BALL_TYPE_SELECTED_MESSAGE, StringConstants.BALL_TYPES[0]), Message);
		Assert.Equal(BallType.FLAT, panel.ballType);
		Assert.Equal(BallType.FLAT, game.myBallType);
		DisplayManager.instance.HideMessagePanel();
		game.turnChange(Turn(MyId, BallType.FLAT, 9));
		Assert.Null(DisplayManager.instance.messagePanel);

		// Only the black left: a pocket is picked only in a black-hole room and never at a friend table.
		game.turnChange(Turn(MyId, BallType.FLAT, 1, 2, 3, 4, 5, 6, 7, 9));
		Assert.True(game.TurnData.hitToBlack && game.playingEnabled);
		Assert.False(game.isSelectingPocket);
		RoomData room = DisplayManager.instance.lobby.currentRoomData;
		int rules = room.rules;
		room.rules = RuleType.BLACK_HOLE;
		Assert.True(game.isSelectingPocket);
		game.playingEnabled = false;
		game.playingEnabled = true;
		Assert.False(game.playingEnabled);
		game.isFriendChallenge = true;
		Assert.False(game.isSelectingPocket);
		game.isFriendChallenge = false;
		room.rules = rules;

		// A simulation with an error, or none on the client's own turn, is not played.
		TableSimulationCmdIn shot = Shot();
		shot.error_code = 1;
		game.receiveSimulation(shot);
		game.receiveSimulation(new TableSimulationCmdIn { hit = Shot().hit });
		Assert.Equal(TurnState.WAITING_HIT, game.TurnData.turnState);

		// A game joined half way: the turn is only recorded, shots are not replayed, the next turn plays.
		game.tableInfo.tableState = TableState.GAME_STARTED;
		game.turnChange(Turn(peer.Id, BallType.STRIPED));
		Assert.Equal(StringConstants.JOINED_HALF_GAME, Message);
		Assert.True(game.isHalfGame);
		Assert.Equal(TableState.HALF_GAME_STARTED, game.tableInfo.tableState);
		game.receiveSimulation(Shot());
		Assert.Equal(TurnState.WAITING_HIT, game.TurnData.turnState);
		game.turnChange(Turn(peer.Id, BallType.STRIPED));
		Assert.False(game.isHalfGame || game.playingEnabled);

		// The opponent's shot is replayed at the receiver's pace: the cue ball passes its recorded positions.
		game.receiveSimulation(Shot());
		Assert.Equal(TurnState.GAME_ANIMATION, game.TurnData.turnState);
		Assert.Equal(SimulatorTable.ReceiverSimulatorTimeScale, Time.timeScale);
		Until(() => Table.whiteBall.FixedUpdateCount > 5);
		Assert.True(Table.whiteBall.transform.position.z > 1.5f);
		Until(() => game.TurnData.turnState == TurnState.WAITING_END);
	}

	public override void Dispose()
	{
		peer?.Dispose();
		base.Dispose();
	}
}
