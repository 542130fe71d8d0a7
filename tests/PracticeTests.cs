using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PracticeTests : ClientTest
{
	const string TableUI = "UI Root/TableUIM";

	void PlayNow()
	{
		LoginAsGuest();
		Host.Click(Lobby + "/PlayNowButton");
		Until(() => Game.isOfflineGame && Game.game != null && Game.game.TurnData != null && Game.game.table.playingEnabled
			&& ConnectionManager.instance.IsInvoking("onCommandTimerTick"));
	}

	// The mouse at a table point, seen from the main camera (1280×720), held down or not; one frame each.
	static void Mouse(float x, float z, bool down)
	{
		Host.SetMouse((x / 27.73f + 1) * 640, ((z + 3.6f) / 15.6f + 1) * 360, down);
		Host.Frame();
	}

	// Press left of the cue ball, pull further left, release: the cue (aimed along +x) shoots.
	static void Shoot(float pull)
	{
		Until(() => Table.whiteBall.rigidbody.IsSleeping());
		Vector3 ball = Table.whiteBall.transform.position;
		Mouse(ball.x - 2, ball.z, true);
		for (int i = 1; i <= 4; i++)
			Mouse(ball.x - 2 - pull * i / 4, ball.z, true);
		Mouse(ball.x - 2 - pull, ball.z, false);
	}

	static void Drag(Vector3 from, Vector3 to)
	{
		Mouse(from.x, from.z, true);
		for (int i = 1; i <= 4; i++)
			Mouse(from.x + (to.x - from.x) * i / 4, from.z + (to.z - from.z) * i / 4, true);
		Mouse(to.x, to.z, false);
	}

	static int TurnId { get { return Game.game.TurnData.turnId; } }

	[Fact]
	public void PlayNowPractice()
	{
		PlayNow();
		Assert.True(Active(TableUI) && Active("Game/Table"));
		Assert.Equal(Localization.Get("PlayerProfile.Waiting"), Label(TableUI + "/PlayerProfile2/NameText"));
		Assert.Equal(StringUtil.GetNameString(DataManager.instance.myUserData.userName), Label(TableUI + "/PlayerProfile1/NameText"));
		Assert.Equal(HitType.OPENING, Game.game.TurnData.hitType);
		string id = DataManager.instance.myUserData.userId;
		lock (server.Sync)
			Assert.Contains(server.Queues.Values, q => q.Any(u => u.id == id));
	}

	[Fact]
	public void AimAndShoot()
	{
		PlayNow();
		Vector3[] before = Game.game.table.Balls.Select(b => b.transform.position).ToArray();
		Shoot(2);
		Assert.Equal(PlayPhase.PLAYING, Table.playPhase);
		Until(() => TurnId == 2, 60);
		Assert.NotEqual(before[0], Table.whiteBall.transform.position);
		Assert.Contains(Enumerable.Range(1, 15), i => Game.game.table.Balls[i].transform.position != before[i]);
		Assert.True(Game.game.table.Balls.All(b => b.inHole || b.rigidbody.velocity == Vector3.zero));
		Assert.True(Game.game.table.playingEnabled);
	}

	[Fact]
	public void BallInHand()
	{
		PlayNow();
		// Opening: the cue ball goes in hand behind the line; put it along the cushion, then shoot it into the corner pocket.
		Drag(Table.whiteBall.transform.position, new Vector3(-6, 0, -5.58f));
		Assert.Equal(-5.58f, Table.whiteBall.transform.position.z, 2);
		Assert.True(Game.game.table.playingEnabled);
		Shoot(3);
		Until(() => Table.whiteBall.inHole, 10);
		Until(() => TurnId == 2, 60);
		Assert.Equal(HitType.BALL_HAND, Game.game.TurnData.hitType);
		Assert.True(Game.game.table.freeBall.visible && !Table.whiteBall.inHole);
		Vector3 spot = new Vector3(-3, 0, 3);
		Drag(Table.whiteBall.transform.position, spot);
		Assert.Equal(spot.x, Table.whiteBall.transform.position.x, 2);
		Assert.Equal(BallBase.BALL_Y, Table.whiteBall.transform.position.y, 3);
		Assert.True(Game.game.table.playingEnabled);
		Shoot(2);
		Assert.Equal(PlayPhase.PLAYING, Table.playPhase);
		Until(() => TurnId == 3, 60);
	}

	[Fact]
	public void LeavePractice()
	{
		PlayNow();
		Host.Click(TableUI + "/SettingsButton");
		Until(() => DisplayManager.instance.settingsPanel != null);
		Host.Click(Host.PathOf(DisplayManager.instance.settingsPanel.gameObject) + "/LeaveButton");
		Until(() => Active(Lobby) && !Active(TableUI) && !Active("Game"));
		Assert.False(Game.isOfflineGame);
		Assert.False(ConnectionManager.instance.IsInvoking("onCommandTimerTick"));
	}
}
