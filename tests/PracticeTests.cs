/*
 * Drives the offline practice game through the real client and checks the parts it rests on.
 * PlayNow logs in as a guest, presses play and waits for an offline game that has a turn, accepts
 * play and runs the command timer; every practice test starts from that state. Mouse, Shoot and
 * Drag turn table coordinates into mouse steps of one frame each. Faul and EndTurn skip the
 * physics: the first writes a shot's outcome onto the table and asks FaulManager, the second hands
 * an end of turn straight to OfflineManager. SimulationDataTests checks how movement records merge
 * per ball.
 */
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
		// The checks run left to right and stop at the first false, so Game.game and its TurnData
		// are tested before table is read; the last check shows the offline command timer is
		// running.
		Until(() => Game.isOfflineGame && Game.game != null && Game.game.TurnData != null && Game.game.table.playingEnabled
			&& ConnectionManager.instance.IsInvoking("onCommandTimerTick"));
	}

	// One frame each.
	static void Mouse(float x, float z, bool down)
	{
		MouseAt(x, z, down);
		Host.Frame();
	}

	// Press left of the cue ball, pull further left, release: the cue (aimed along +x) shoots.
	static void Shoot(float pull)
	{
		// The cue ball's position is read only once it sleeps, so the press lands where the ball
		// finally lies.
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
		Assert.Equal(Localization.Get("Table.Message.TUTORIAL"), DisplayManager.instance.messagePanel.messageText.text);
		string id = DataManager.instance.myUserData.userId;
		lock (server.Sync)
			Assert.Contains(server.Queues.Values, q => q.Any(u => u.id == id));
	}

	[Fact]
	public void AimAndShoot()
	{
		PlayNow();
		Vector3[] before = Game.game.table.Balls.Select(b => b.transform.position).ToArray();
		Shoot(3f);
		Assert.Equal(PlayPhase.PLAYING, Table.playPhase);
		// Turn 2 starts only once the shot has played out, so this wait gets a longer limit.
		Until(() => TurnId == 2, 60);
		Assert.NotEqual(before[0], Table.whiteBall.transform.position);
		// At least one of the 15 object balls must have moved.
		Assert.Contains(Enumerable.Range(1, 15), i => Game.game.table.Balls[i].transform.position != before[i]);
		Assert.True(Game.game.table.Balls.All(b => b.inHole || b.rigidbody.velocity == Vector3.zero));
		Assert.True(Game.game.table.playingEnabled);
		PotBallHolder holder = Game.game.potBallHolder;
		int[] inHole = Enumerable.Range(1, 15).Where(i => Game.game.table.Balls[i].inHole).ToArray();
		Assert.NotEmpty(inHole);
		// The tray fills over time, one entry per pocketed object ball.
		Until(() => holder.balls.Count == inHole.Length);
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
		// The shot sends the cue ball into the corner pocket, so turn 2 must be ball in hand.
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

	// A shot's end as FaulManager sees it: the pocketed balls, what the white ball touched first, how many balls met a cushion.
	static FaulType Faul(HitType hitType, int[] pocketed, int firstHit = 0, int bandBalls = 0, BallType group = BallType.NOT_SELECTED, bool hitToBlack = false)
	{
		Table table = Game.game.table;
		// The cases run one after another on the same table, so each starts here before its state
		// is written.
		table.resetForSimulation();
		foreach (BallBase b in table.Balls)
			b._inHole = pocketed.Contains(b.ballId);
		// The cue ball (id 0) is marked in the hole but never added to the pocketed list.
		foreach (int id in pocketed.Where(id => id != 0))
			table.hitResults.inBalls.Add(new BallInHoleData(id, 0));
		TurnData turn = Game.game.TurnData;
		turn.hitType = hitType;
		turn.ballType = group;
		turn.hitToBlack = hitToBlack;
		// firstHit 0 means the cue ball touched nothing, since it cannot hit itself.
		if (firstHit > 0)
			table.Balls[0].Collisions.Add(table.Balls[firstHit].gameObject);
		// Balls 1 to bandBalls each get the back cushion as a collision: bandBalls 4 marks balls
		// 1, 2, 3 and 4.
		for (int i = 0; i < bandBalls; i++)
			table.Balls[i + 1].Collisions.Add(GameObject.Find("Game/Table/Back"));
		return new FaulManager(table).getFaul();
	}

	[Fact]
	public void FaulManagerFouls()
	{
		PlayNow();
		Assert.Equal(FaulType.OPENING_BLACK_IN, Faul(HitType.OPENING, new[] { 8 }));
		Assert.Equal(FaulType.OPENING_WHITE_BLACK_IN, Faul(HitType.OPENING, new[] { 0, 8 }));
		// On the break the cue ball in outweighs a legal break of four cushion balls.
		Assert.Equal(FaulType.WHITE_BALL_IN, Faul(HitType.OPENING, new[] { 0 }, 1, 4));
		// Three cushion balls on the break is too few; four is enough.
		Assert.Equal(FaulType.OPENING_NOT_4_BAND, Faul(HitType.OPENING, new int[0], 1, 3));
		Assert.Equal(FaulType.NO_FAUL, Faul(HitType.OPENING, new int[0], 1, 4));
		Assert.Equal(FaulType.NO_FAUL, Faul(HitType.OPENING, new[] { 3 }, 1));

		Assert.Equal(FaulType.WHITE_BALL_IN, Faul(HitType.NORMAL, new[] { 0, 3 }, 3));
		Assert.Equal(FaulType.NO_HIT_BALL, Faul(HitType.NORMAL, new int[0], 0, 2));
		// The black hit first is a foul unless the shooter is on the black.
		Assert.Equal(FaulType.HIT_BLACK_BALL, Faul(HitType.NORMAL, new int[0], 8, 2));
		Assert.Equal(FaulType.NO_FAUL, Faul(HitType.NORMAL, new int[0], 8, 2, BallType.FLAT, true));
		// Ball 9 is a wrong first ball for the flat group and right for the striped.
		Assert.Equal(FaulType.HIT_WRONG_BALL, Faul(HitType.NORMAL, new[] { 9 }, 9, 0, BallType.FLAT));
		Assert.Equal(FaulType.NO_FAUL, Faul(HitType.NORMAL, new[] { 9 }, 9, 0, BallType.STRIPED));
		// No ball pocketed and none at a cushion is a foul; one cushion ball is enough.
		Assert.Equal(FaulType.NO_HIT_BAND, Faul(HitType.NORMAL, new int[0], 2));
		Assert.Equal(FaulType.NO_FAUL, Faul(HitType.NORMAL, new int[0], 2, 1));
	}

	static void EndTurn(FaulType faul, params int[] pocketed)
	{
		int turn = TurnId;
		EndTurnCmd end = new EndTurnCmd { faulType = (int)faul, turnId = turn };
		end.inBalls.AddRange(pocketed.Select(id => new BallInHoleData(id, 2)));
		// onRead answers an end of turn with null; the next turn arrives afterwards, hence the
		// wait.
		Assert.Null(OfflineManager.instance.onRead(end));
		Until(() => Game.game.TurnData != null && TurnId != turn);
	}

	[Fact]
	public void OfflineNextTurn()
	{
		PlayNow();
		BallBase[] balls = Game.game.table.Balls;
		PotBallHolder holder = Game.game.potBallHolder;
		// The cue ball in: ball in hand, the cue ball back on the table; the pocketed balls go to the tray.
		EndTurn(FaulType.WHITE_BALL_IN, 0, 1, 2, 3, 4, 5, 6, 7);
		Assert.Equal(HitType.BALL_HAND, Game.game.TurnData.hitType);
		Assert.True(Game.game.table.freeBall.visible && !balls[0].inHole);
		Assert.Equal(Enumerable.Range(1, 7), holder.PotBalls.Select(b => b.ballId).OrderBy(i => i));
		Assert.True(holder.PotBalls.All(b => b.inHole));
		// Any other end is a normal turn; the cue ball never counts toward the 15.
		EndTurn(FaulType.NO_HIT_BAND, 8, 9, 10, 11, 12, 13, 14);
		Assert.Equal(3, TurnId);
		Assert.Equal(HitType.NORMAL, Game.game.TurnData.hitType);
		Assert.False(Game.game.table.freeBall.visible);
		// 7 from the first end plus 8 to 14 from this one; the cue ball is not counted.
		Assert.Equal(14, holder.PotBalls.Count);
		// The 15th: a fresh rack, the tray emptied back onto the table.
		EndTurn(FaulType.NO_FAUL, 15);
		// The 15th object ball restarts the turn count at 1 with an opening.
		Assert.Equal(1, TurnId);
		Assert.Equal(HitType.OPENING, Game.game.TurnData.hitType);
		Assert.Empty(holder.PotBalls);
		Assert.True(balls.All(b => !b.inHole && b.gameObject.activeSelf));
		// Ball 1 returns to its exact rack spot.
		Assert.Equal(new Vector3(7.650009f, BallBase.BALL_Y, 0.981769f), balls[1].transform.position);
	}
}

public class SimulationDataTests
{
	static MovementData Move(int count) { return new MovementData { count = count }; }

	[Fact]
	public void SimulationDataBatching()
	{
		// The ball id 3 is taken from the name.
		BallMovementData three = new BallMovementData("Ball3");
		Assert.Equal(3, three.ballId);
		three.Add(Move(1));
		three.Add(Move(2));
		SimulationData batch = new SimulationData();
		// A null record and one with no moves leave the batch empty.
		batch.Add((BallMovementData)null);
		batch.Add(new BallMovementData(5));
		Assert.True(batch.IsEmpty());
		batch.Add(three);
		Assert.False(batch.IsEmpty());
		// Ball 5's record had no moves, so the batch has nothing for it.
		Assert.Null(batch.Get(5));

		// A later batch appends to the same ball's records, in order; other balls get their own.
		SimulationData next = new SimulationData();
		BallMovementData more = new BallMovementData(3);
		more.Add(Move(4));
		next.Add(more);
		BallMovementData white = new BallMovementData(0);
		white.Add(Move(4));
		next.Add(white);
		batch.Add(next);
		Assert.Equal(new[] { 1, 2, 4 }, batch.Get(3).movements.Select(m => m.count));
		// The batch's record for ball 3 grows, while the record first added keeps its two moves.
		Assert.Equal(2, three.Count);
		// GetMovement looks a move up by ball and count: ball 3 has no count 3, and ball 7 has no
		// record.
		Assert.Equal(4, batch.GetMovement(0, 4).count);
		Assert.Null(batch.GetMovement(3, 3));
		Assert.Null(batch.GetMovement(7, 1));
		Assert.Equal("[1]", batch.ToString());
	}
}
