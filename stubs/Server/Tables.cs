// Stand-in for the game's server (not available here): quick play queues, tables, turns by plain 8-ball rules, game end, play again, leave, chat.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
	public class Table
	{
		public long id, bet;
		public int roomId, rules, turnId, gameId, selectedPocket = -1;
		public User[] players = new User[2];
		public int[] groups = new int[2]; // BallType per player: -1 balls 1-7, 1 balls 9-15, 0 none
		public long[] scores = new long[2];
		public bool[] playAgain = new bool[2];
		public int turn; // index of the player in turn
		public bool playing, opening; // opening: the turn in play is the break
		public long startTime;
		public List<int> inBalls = new List<int>();
		public JsonArray positions;
		public User Other(User u) { return players[0] == u ? players[1] : players[0]; }
		public int Index(User u) { return players[1] == u ? 1 : 0; }
	}

	public partial class PoolServer
	{
		public const int FAUL_NONE = -1;
		public int TurnTime = 30;
		public readonly Dictionary<int, List<User>> Queues = new Dictionary<int, List<User>>();
		long tableCount;

		static readonly float[,] RACK = { { 0, -6f, 0f }, { 1, 7.650009f, 0.981769f }, { 2, 7.100006f, 0.6545126f }, { 3, 8.200012f, 1.309025f }, { 4, 8.200012f, -0.6545126f },
			{ 5, 8.200012f, 0f }, { 6, 6.550003f, 0.3272563f }, { 7, 7.650009f, -0.3272563f }, { 8, 7.100006f, 0f }, { 9, 6f, 0f }, { 10, 7.650009f, -0.981769f },
			{ 11, 8.200012f, -1.309025f }, { 12, 7.650009f, 0.3272563f }, { 13, 6.550003f, -0.3272563f }, { 14, 8.200012f, 0.6545126f }, { 15, 7.100006f, -0.6545126f } };

		void TableCommand(User u, int command, string name, JsonNode body)
		{
			Table t = u.table;
			switch (command)
			{
				case 1003: QuickPlay(u, (int)L(body, "roomId")); return;
				case 1004: foreach (List<User> q in Queues.Values) q.Remove(u); return;
				case 1006: LeaveTable(u, false); return;
				case 1021: ChallengeRequest(u, S(body, "requestTo")); return;
				case 1022: ChallengeResponse(u, (int)L(body, "answer")); return;
			}
			if (t == null) return;
			User other = t.Other(u);
			switch (command)
			{
				case 1007: PlayAgain(t, u); break;
				case 1011:
					JsonObject chat = new JsonObject { ["fromUser"] = UserJson(u), ["templateId"] = L(body, "templateId") };
					Send(u, 1011, "chat", chat); Send(other, 1011, "chat", (JsonObject)chat.DeepClone());
					break;
				case 5003: EndTurn(t, u, body); break;
				case 5001: case 5002: case 5006: case 5007: case 5008: case 5009:
					if (command == 5009) t.selectedPocket = (int)L(body, "blackBallHoleId");
					JsonObject relay = body.AsObject();
					if (command == 5002) relay["userId"] = u.id;
					Send(other, command, name, relay);
					break;
			}
		}

		void QuickPlay(User u, int roomId)
		{
			Send(u, 1003, "quickPlay", new JsonObject { ["stats"] = UserJson(u)["stats"].DeepClone() });
			JsonNode room = Rooms.FirstOrDefault(r => (int)r["id"] == roomId);
			if (u.table != null || room == null || (long)room["bet"] > u.chips || (int)room["minLevel"] > u.level) return;
			foreach (List<User> other in Queues.Values) other.Remove(u);
			List<User> q;
			if (!Queues.TryGetValue(roomId, out q)) Queues[roomId] = q = new List<User>();
			User opponent = q.FirstOrDefault(o => o.online && o.table == null && o.chips >= (long)room["bet"]);
			if (opponent == null) { q.Add(u); return; }
			q.Remove(opponent);
			MakeTable(opponent, u, roomId, (long)room["bet"], (int)room["rules"]);
		}

		public Table MakeTable(User a, User b, int roomId, long bet, int rules)
		{
			Table t = new Table { id = ++tableCount, bet = bet, roomId = roomId, rules = rules };
			t.players[0] = a; t.players[1] = b;
			a.table = b.table = t;
			foreach (List<User> q in Queues.Values) { q.Remove(a); q.Remove(b); }
			NewGame(t);
			JsonObject join = new JsonObject
			{
				["tableInfo"] = TableJson(t, "PLAYING"), ["players"] = new JsonArray(UserJson(a), UserJson(b)), ["spectators"] = new JsonArray(),
				["roomId"] = roomId, ["scores"] = ScoresJson(t)
			};
			Send(a, 1005, "joinTable", join); Send(b, 1005, "joinTable", (JsonObject)join.DeepClone());
			InfoChanged(a); InfoChanged(b);
			FriendStatus(a); FriendStatus(b);
			Turn(t, FAUL_NONE, "OPENING");
			return t;
		}

		void NewGame(Table t)
		{
			foreach (User p in t.players) p.chips -= t.bet;
			t.playing = true; t.gameId++; t.groups = new int[2]; t.inBalls.Clear(); t.selectedPocket = -1; t.playAgain = new bool[2];
			t.turn = t.gameId % 2 == 1 ? 0 : 1;
			t.startTime = Now();
			t.positions = new JsonArray();
			for (int i = 0; i < 16; i++) t.positions.Add(new JsonObject { ["ballId"] = (int)RACK[i, 0], ["x"] = RACK[i, 1], ["z"] = RACK[i, 2] });
		}

		static JsonObject TableJson(Table t, JsonNode state)
		{
			return new JsonObject { ["tableId"] = t.id, ["bet"] = t.bet, ["tableState"] = state, ["time"] = 3 };
		}

		static JsonArray ScoresJson(Table t)
		{
			return new JsonArray(new JsonObject { ["uid"] = t.players[0].id, ["score"] = t.scores[0] }, new JsonObject { ["uid"] = t.players[1].id, ["score"] = t.scores[1] });
		}

		void InfoChanged(User u)
		{
			JsonObject info = new JsonObject { ["user"] = UserJson(u) };
			Send(u, 1020, "userInfoChange", info);
			if (u.table != null) Send(u.table.Other(u), 1020, "userInfoChange", (JsonObject)info.DeepClone());
		}

		void Turn(Table t, int faul, string hitType)
		{
			t.turnId++;
			t.opening = hitType == "OPENING";
			User p = t.players[t.turn];
			JsonObject turn = new JsonObject
			{
				["turnPrint"] = new JsonObject { ["uid"] = p.id, ["turnId"] = t.turnId, ["turnRemainingTime"] = TurnTime, ["turnState"] = "WAITING_HIT", ["hitType"] = hitType, ["ballType"] = t.groups[t.turn] },
				["inBalls"] = new JsonArray(t.inBalls.Select(b => (JsonNode)b).ToArray()), ["ballPositions"] = t.positions.DeepClone(), ["faulType"] = faul, ["gameId"] = t.gameId
			};
			foreach (User u in t.players) Send(u, 5004, "turnChange", (JsonObject)turn.DeepClone());
		}

		static int Group(int ball) { return ball >= 1 && ball <= 7 ? -1 : ball >= 9 && ball <= 15 ? 1 : 0; }

		void EndTurn(Table t, User u, JsonNode body)
		{
			if (!t.playing || t.players[t.turn] != u || L(body, "turnId") != t.turnId) return; // the watcher's empty end of turn
			int faul = (int)L(body, "faulType");
			if (S(body, "faulType") == null) faul = FAUL_NONE;
			bool foul = faul != FAUL_NONE;
			List<int> pocketed = new List<int>();
			int blackHole = -1;
			foreach (JsonNode b in body["inBalls"]?.AsArray() ?? new JsonArray())
			{
				int ball = (int)L(b, "ballId");
				pocketed.Add(ball);
				if (ball == 8) blackHole = (int)L(b, "holeId");
			}
			if (body["positions"] is JsonArray pos && pos.Count > 0) t.positions = (JsonArray)pos.DeepClone();
			foreach (int b in pocketed) if (b != 0 && !t.inBalls.Contains(b)) t.inBalls.Add(b);
			int me = t.turn, group = t.groups[me];
			// The black pocketed on the break is a foul, not the end: it goes back on its spot (and a pocketed cue ball on its own) for the next shot.
			if (t.opening && pocketed.Remove(8))
			{
				t.inBalls.Remove(8);
				foreach (int b in pocketed.Contains(0) ? new[] { 0, 8 } : new[] { 8 })
					if (!t.positions.Any(p => (int)p["ballId"] == b)) t.positions.Add(new JsonObject { ["ballId"] = b, ["x"] = RACK[b, 1], ["z"] = RACK[b, 2] });
			}
			if (pocketed.Contains(8))
			{
				bool cleared = group != 0 && Enumerable.Range(group < 0 ? 1 : 9, 7).All(t.inBalls.Contains);
				bool pocketOk = t.rules != RULE_BLACK_HOLE || t.roomId == -1 || blackHole == t.selectedPocket;
				GameEnd(t, cleared && !foul && !pocketed.Contains(0) && pocketOk ? u : t.Other(u));
				return;
			}
			if (group == 0 && !foul)
			{
				int first = pocketed.FirstOrDefault(b => Group(b) != 0);
				if (first != 0) { t.groups[me] = group = Group(first); t.groups[1 - me] = -group; }
			}
			bool keep = !foul && group != 0 && pocketed.Any(b => Group(b) == group);
			if (!keep) t.turn = 1 - me;
			Turn(t, faul, foul && pocketed.Contains(0) ? "BALL_HAND" : "NORMAL");
		}

		void GameEnd(Table t, User winner)
		{
			t.playing = false;
			long prize = t.bet * 2, seconds = Now() - t.startTime;
			winner.chips += prize;
			t.scores[t.Index(winner)]++;
			foreach (User p in t.players)
			{
				bool won = p == winner;
				p.gameCount++; p.gameTime += seconds;
				if (won) { p.winCount++; p.winStraight++; } else p.winStraight = 0;
				p.exp += won ? 50 : 20;
				if (p.exp >= 100) { p.level++; p.exp -= 100; }
			}
			JsonObject end = new JsonObject
			{
				["winnerUid"] = winner.id, ["players"] = new JsonArray(UserJson(t.players[0]), UserJson(t.players[1])), ["gameScores"] = ScoresJson(t), ["prize"] = prize
			};
			foreach (User p in t.players) Send(p, 5005, "gameEnd", (JsonObject)end.DeepClone());
		}

		void PlayAgain(Table t, User u)
		{
			if (t.playing || t.players.Any(p => p.table != t)) return;
			t.playAgain[t.Index(u)] = true;
			bool both = t.playAgain.All(b => b) && t.players.All(p => p.chips >= t.bet);
			if (both) NewGame(t);
			JsonObject again = new JsonObject { ["uid"] = u.id, ["table"] = TableJson(t, both ? "PLAYING" : 0) };
			foreach (User p in t.players) Send(p, 1007, "playAgain", (JsonObject)again.DeepClone());
			if (!both) return;
			foreach (User p in t.players) InfoChanged(p);
			Turn(t, FAUL_NONE, "OPENING");
		}

		void LeaveTable(User u, bool dropped)
		{
			foreach (List<User> q in Queues.Values) q.Remove(u);
			Table t = u.table;
			if (t == null) return;
			User other = t.Other(u);
			bool otherSeated = other.table == t;
			if (t.playing && otherSeated) GameEnd(t, other);
			t.playing = false;
			JsonObject leave = new JsonObject { ["uid"] = u.id };
			if (!dropped) Send(u, 1006, "leaveTable", leave);
			if (otherSeated) Send(other, 1006, "leaveTable", (JsonObject)leave.DeepClone());
			u.table = null;
			FriendStatus(u);
		}
	}
}
