// Stand-in for the game's server (not available here): TCP protocol (DataPackage, '\0' framing, raw deflate + Base64), users, login, lobby, shop, friends.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server
{
	public class User
	{
		public string id, name, country = "", selectedCue = "DEFAULT";
		public long chips = 1000, money = 10, exp, lastSeen;
		public int level = 1, userType;
		public long gameCount, winCount, winStraight, gameTime;
		public bool friendRequest = true, gameRequest = true, sound = true, music = true;
		public string language = "en_US";
		public List<string> cues = new List<string> { "DEFAULT" };
		public Dictionary<string, int> boosters = new Dictionary<string, int> { { "SPEED_STRIKE", 0 }, { "LONG_TARGET", 0 }, { "SMART_TARGET", 0 } };
		public HashSet<string> friends = new HashSet<string>(), fbFriends = new HashSet<string>();
		public List<JsonObject> notInstalled = new List<JsonObject>();
		public Conn conn;
		public int roomId;
		public Table table;
		public string challengeFrom;
		public bool online { get { return conn != null; } }
	}

	public class Conn
	{
		public TcpClient client;
		public NetworkStream stream;
		public User user;
	}

	public partial class PoolServer
	{
		public const int RULE_NORMAL = 0, RULE_BLACK_HOLE = 1;
		public const int USER_FACEBOOK = 1;
		public static readonly string[] BOOSTERS = { "SPEED_STRIKE", "LONG_TARGET", "SMART_TARGET" };

		public static readonly System.Text.Json.JsonSerializerOptions JsonOpts = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
		public readonly object Sync = new object();
		public JsonArray Rooms = new JsonArray(
			Room(1, "Beginner", 1, 100, RULE_NORMAL), Room(2, "Amateur", 1, 500, RULE_NORMAL), Room(3, "BlackHole", 2, 1000, RULE_BLACK_HOLE),
			Room(4, "Professional", 3, 2500, RULE_NORMAL), Room(5, "Master", 5, 10000, RULE_NORMAL));
		public JsonArray BoosterPackets = new JsonArray(), Cues = new JsonArray(
			Cue("DEFAULT", "Default", 0, "TYPE_NONE"), Cue("CUE1", "Oak", 500, "TYPE_COIN"), Cue("CUE2", "Carbon", 10, "TYPE_MONEY"), Cue("CUE3", "Gold", 50, "TYPE_MONEY"));
		public long DailyChips = 500, DailyMoney = 1;

		int tcpPort, httpPort, guestCount;
		TcpListener listener;
		List<Conn> conns = new List<Conn>();
		volatile bool running;

		public PoolServer(int tcpPort, int httpPort)
		{
			this.tcpPort = tcpPort;
			this.httpPort = httpPort;
			string[] names = { "Speed Strike", "Long Target", "Smart Target" };
			for (int i = 0; i < BOOSTERS.Length; i++)
			{
				BoosterPackets.Add(new JsonObject { ["boosterId"] = BOOSTERS[i], ["boosterName"] = names[i], ["count"] = 5, ["packetId"] = BOOSTERS[i] + "_5", ["priceType"] = "TYPE_COIN", ["price"] = 500 });
				BoosterPackets.Add(new JsonObject { ["boosterId"] = BOOSTERS[i], ["boosterName"] = names[i], ["count"] = 20, ["packetId"] = BOOSTERS[i] + "_20", ["priceType"] = "TYPE_MONEY", ["price"] = 5 });
			}
		}

		static JsonObject Room(int id, string name, int minLevel, long bet, int rules)
		{
			return new JsonObject { ["id"] = id, ["name"] = name, ["minLevel"] = minLevel, ["bet"] = bet, ["rules"] = rules };
		}

		static JsonObject Cue(string id, string name, int price, string priceType)
		{
			return new JsonObject { ["cueId"] = id, ["cueName"] = name, ["price"] = price, ["priceType"] = priceType, ["isPurchased"] = false };
		}

		public void Start()
		{
			running = true;
			listener = new TcpListener(IPAddress.Loopback, tcpPort);
			listener.Start();
			new Thread(AcceptLoop) { IsBackground = true }.Start();
			new Thread(KeepAlive) { IsBackground = true }.Start();
			StartHttp();
		}

		// Every connection gets a message at least every 3 s, a command the client reads past, so its
		// 10 s receive timeout never fires while it waits (on the welcome view, during a long shot).
		void KeepAlive()
		{
			while (running)
			{
				Thread.Sleep(3000);
				lock (Sync)
					foreach (Conn c in conns.ToArray()) Send(c, 0, "keepAlive", new JsonObject());
			}
		}

		public void Stop()
		{
			running = false;
			listener.Stop();
			StopHttp();
			lock (Sync)
			{
				foreach (Conn c in conns.ToArray()) c.client.Close();
			}
		}

		void AcceptLoop()
		{
			while (running)
			{
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch { return; }
				Conn conn = new Conn { client = client, stream = client.GetStream() };
				lock (Sync) conns.Add(conn);
				new Thread(() => ReadLoop(conn)) { IsBackground = true }.Start();
			}
		}

		void ReadLoop(Conn conn)
		{
			MemoryStream message = new MemoryStream();
			byte[] buffer = new byte[65536];
			try
			{
				int n;
				while ((n = conn.stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					for (int i = 0; i < n; i++)
					{
						if (buffer[i] != 0) { message.WriteByte(buffer[i]); continue; }
						string text = Encoding.UTF8.GetString(message.ToArray());
						message.SetLength(0);
						lock (Sync)
						{
							try { Receive(conn, text); }
							catch (Exception e) { Console.WriteLine("error: " + e.Message + " in " + text); }
						}
					}
				}
			}
			catch (Exception) { }
			lock (Sync)
			{
				conns.Remove(conn);
				if (conn.user != null && conn.user.conn == conn) Disconnected(conn.user);
			}
			conn.client.Close();
		}

		public static string Compress(string s)
		{
			MemoryStream ms = new MemoryStream();
			using (DeflateStream d = new DeflateStream(ms, CompressionLevel.Fastest)) { byte[] b = Encoding.UTF8.GetBytes(s); d.Write(b, 0, b.Length); }
			return Convert.ToBase64String(ms.ToArray());
		}

		public static string Decompress(string s)
		{
			MemoryStream outMs = new MemoryStream();
			using (DeflateStream d = new DeflateStream(new MemoryStream(Convert.FromBase64String(s)), CompressionMode.Decompress)) d.CopyTo(outMs);
			return Encoding.UTF8.GetString(outMs.ToArray());
		}

		// reads a field of any JSON kind as text / number / bool
		static string S(JsonNode n, string key) { JsonNode v = n?[key]; return v == null ? null : v.GetValueKind() == System.Text.Json.JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString(JsonOpts); }
		static long L(JsonNode n, string key) { string s = S(n, key); double d; return s != null && double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (long)d : 0; }
		static bool B(JsonNode n, string key) { string s = S(n, key); return s == "true" || s == "1"; }

		void Receive(Conn conn, string text)
		{
			JsonNode package = JsonNode.Parse(text);
			int command = (int)L(package, "command");
			string data = S(package, "data") ?? "";
			if (B(package, "compressed")) data = Decompress(data);
			JsonNode body = data.Length > 0 ? JsonNode.Parse(data) : new JsonObject();
			User u = conn.user;
			Console.WriteLine("<< " + command + " " + (u != null ? u.id : "-") + " " + (data.Length > 160 ? data.Substring(0, 160) + "..." : data));
			if (u == null && command != 1000 && command != 8888) return;
			switch (command)
			{
				case 1000: Login(conn, body); break;
				case 1001: u.roomId = (int)L(body, "roomId"); break;
				case 8888: Send(conn, 8888, "ping", new JsonObject { ["t"] = L(body, "t") }); break;
				case 6000:
					u.friendRequest = B(body, "friendRequest"); u.gameRequest = B(body, "gameRequest");
					u.sound = B(body, "sound"); u.music = B(body, "music"); u.language = S(body, "language") ?? u.language;
					Send(conn, 6000, "settings", new JsonObject());
					break;
				case 1100:
					User other = Find(S(body, "userId"));
					Send(conn, 1100, "userInfo", new JsonObject { ["user"] = other != null ? UserJson(other) : null }, other != null ? 0 : 1);
					break;
				case 1101: Send(conn, 1101, "chipRefresh", new JsonObject { ["user"] = UserJson(u) }); break;
				case 8000: BuyCue(u, S(body, "cueId")); break;
				case 8003:
					string cue = S(body, "cueId");
					bool owned = u.cues.Contains(cue);
					if (owned) u.selectedCue = cue;
					Send(conn, 8003, "changeCue", new JsonObject { ["cueId"] = owned ? cue : u.selectedCue }, owned ? 0 : 1);
					break;
				case 8001: BuyBooster(u, S(body, "packetId")); break;
				case 8002: UseBooster(u, S(body, "boosterId")); break;
				case 3006: FriendRequest(u, S(body, "userId")); break;
				case 3008: FriendRespond(u, S(body, "userId"), B(body, "result")); break;
				case 3007: FriendDelete(u, S(body, "userId")); break;
				default: TableCommand(u, command, S(package, "command_name"), body); break;
			}
		}

		public void Send(User u, int command, string name, JsonObject body, int error = 0)
		{
			if (u != null && u.conn != null) Send(u.conn, command, name, body, error);
		}

		public void Send(Conn conn, int command, string name, JsonObject body, int error = 0)
		{
			string data = body.ToJsonString(JsonOpts);
			bool compressed = data.Length > 1024;
			JsonObject package = new JsonObject { ["command"] = command, ["command_name"] = name, ["error_code"] = error, ["compressed"] = compressed, ["encrypted"] = false, ["data"] = compressed ? Compress(data) : data };
			byte[] bytes = Encoding.UTF8.GetBytes(package.ToJsonString(JsonOpts) + "\0");
			try { lock (conn) conn.stream.Write(bytes, 0, bytes.Length); }
			catch (Exception e) { Console.WriteLine("send failed: " + e.Message); }
		}

		public User Find(string id)
		{
			User u;
			return id != null && Users.TryGetValue(id, out u) ? u : null;
		}

		public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		public static JsonObject UserJson(User u)
		{
			return new JsonObject
			{
				["uid"] = u.id, ["name"] = u.name, ["chips"] = u.chips, ["money"] = u.money, ["level"] = u.level, ["exp"] = u.exp,
				["status"] = u.table != null ? 2 : u.online ? 1 : 0, ["last_seen"] = u.lastSeen, ["userType"] = u.userType,
				["stats"] = new JsonObject { ["gameCount"] = u.gameCount, ["winCount"] = u.winCount, ["winStraight"] = u.winStraight, ["gameTime"] = u.gameTime },
				["config"] = new JsonObject { ["friendRequest"] = u.friendRequest, ["gameRequest"] = u.gameRequest, ["sound"] = u.sound, ["music"] = u.music, ["language"] = u.language },
				["country"] = u.country, ["levelGroup"] = LevelGroup(u.level), ["selectedCue"] = u.selectedCue
			};
		}

		static string LevelGroup(int level) { return level < 5 ? "ROOKIE" : level < 10 ? "AMATEUR" : "PRO"; }

		JsonObject FriendJson(User f, User viewer)
		{
			JsonObject o = UserJson(f);
			o["online"] = f.online; o["fType"] = viewer.fbFriends.Contains(f.id); o["isInTable"] = f.table != null;
			o["isAvailForChallenge"] = f.online && f.table == null; o["isInstalled"] = true;
			return o;
		}

		JsonObject BoostersJson(User u)
		{
			return new JsonObject { ["userBoosters"] = new JsonArray(BOOSTERS.Select(b => (JsonNode)new JsonObject { ["boosterId"] = b, ["boosterName"] = b, ["count"] = u.boosters[b] }).ToArray()) };
		}

		void Login(Conn conn, JsonNode body)
		{
			string uid = S(body, "uid") ?? "0";
			User u = Find(uid);
			if (uid == "0" || uid == "" || (u == null && uid.StartsWith("-")))
			{
				if (uid.StartsWith("-")) guestCount = Math.Max(guestCount, (int)Math.Abs(L(body, "uid")));
				else { do guestCount++; while (Users.ContainsKey("-" + guestCount)); uid = "-" + guestCount; }
				u = new User { id = uid, name = "Guest " + uid.Substring(1), userType = (int)L(body, "type") };
				Users[uid] = u;
			}
			else if (!uid.StartsWith("-"))
			{
				u = FacebookLogin(conn, uid, body);
				if (u == null) return;
			}
			if (u.conn != null && u.conn != conn) { u.conn.user = null; Disconnected(u); }
			u.conn = conn;
			conn.user = u;
			long last = u.lastSeen;
			bool bonus = last > 0 && DateTimeOffset.FromUnixTimeSeconds(last).UtcDateTime.Date < DateTime.UtcNow.Date;
			if (bonus) { u.chips += DailyChips; u.money += DailyMoney; }
			JsonArray rooms = new JsonArray(Rooms.OrderBy(r => (long)r["bet"]).Select(r => r.DeepClone()).ToArray());
			int avail = (int)rooms.Last(r => (int)r["minLevel"] <= u.level && ((long)r["bet"] <= u.chips || r == rooms[0]))["id"];
			JsonArray cues = new JsonArray(Cues.Select(c => { JsonNode n = c.DeepClone(); n["isPurchased"] = u.cues.Contains((string)c["cueId"]); return n; }).ToArray());
			JsonObject gameItems = new JsonObject
			{
				["boosterPackets"] = BoosterPackets.DeepClone(), ["cues"] = cues, ["userBoosters"] = BoostersJson(u)["userBoosters"].DeepClone(),
				["userCues"] = new JsonArray(u.cues.Select(c => (JsonNode)c).ToArray()), ["selectedCue"] = u.selectedCue
			};
			JsonObject reply = new JsonObject
			{
				["user"] = UserJson(u), ["rooms"] = rooms, ["availRoom"] = avail,
				["friends"] = new JsonArray(u.friends.Select(Find).Where(f => f != null).Select(f => (JsonNode)FriendJson(f, u)).ToArray()),
				["notInstalled"] = new JsonArray(u.notInstalled.Select(n => n.DeepClone()).ToArray()),
				["gameItems"] = gameItems,
				["dailyBonus"] = bonus ? new JsonObject { ["chips"] = DailyChips, ["money"] = DailyMoney } : null
			};
			u.lastSeen = Now();
			Send(conn, 1000, "login", reply);
			u.roomId = avail;
			Send(conn, 1001, "joinRoom", new JsonObject { ["roomId"] = avail.ToString() });
			FriendStatus(u);
		}

		void Disconnected(User u)
		{
			LeaveTable(u, true);
			u.conn = null;
			FriendStatus(u);
		}

		public void Operator(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			JsonObject body;
			int command;
			if (parts[0] == "restart" && parts.Length > 1)
			{
				command = 1983;
				body = new JsonObject { ["messageKey"] = "schedule_restart", ["params"] = new JsonObject { ["time"] = int.Parse(parts[1]) } };
			}
			else if (parts[0] == "notice" && parts.Length > 2)
			{
				command = 1984;
				body = new JsonObject { ["title"] = "Notice", ["body"] = parts[2], ["action"] = new JsonObject { ["type"] = "Url", ["label"] = "Open", ["payload"] = parts[1] } };
			}
			else
			{
				Console.WriteLine("operator lines: restart MINUTES | notice URL TEXT | quit");
				return;
			}
			lock (Sync)
			{
				foreach (User u in Users.Values) if (u.online) Send(u, command, command == 1983 ? "serverCustomNotification" : "serverAdvancedCustomNotification", (JsonObject)body.DeepClone());
			}
			Console.WriteLine("sent " + command + " to connected users");
		}

		void BuyCue(User u, string cueId)
		{
			JsonNode cue = Cues.FirstOrDefault(c => (string)c["cueId"] == cueId);
			int price = cue == null ? 0 : (int)cue["price"];
			bool coin = cue != null && (string)cue["priceType"] == "TYPE_COIN";
			int error = cue == null ? 1 : u.cues.Contains(cueId) ? 2 : (coin ? u.chips : u.money) < price ? 3 : 0;
			if (error == 0)
			{
				if (coin) u.chips -= price; else u.money -= price;
				u.cues.Add(cueId);
				u.selectedCue = cueId;
			}
			Send(u, 8000, "buyCue", new JsonObject { ["cueId"] = cueId }, error);
		}

		void BuyBooster(User u, string packetId)
		{
			JsonNode p = BoosterPackets.FirstOrDefault(b => (string)b["packetId"] == packetId);
			int price = p == null ? 0 : (int)p["price"];
			bool coin = p != null && (string)p["priceType"] == "TYPE_COIN";
			int error = p == null ? 1 : (coin ? u.chips : u.money) < price ? 3 : 0;
			if (error == 0)
			{
				if (coin) u.chips -= price; else u.money -= price;
				u.boosters[(string)p["boosterId"]] += (int)p["count"];
			}
			JsonObject reply = BoostersJson(u);
			reply["packetId"] = packetId;
			Send(u, 8001, "buyBooster", reply, error);
		}

		void UseBooster(User u, string boosterId)
		{
			if (boosterId == null || !u.boosters.ContainsKey(boosterId) || u.boosters[boosterId] < 1) { Send(u, 8002, "useBooster", BoostersJson(u), 1); return; }
			u.boosters[boosterId]--;
			JsonObject reply = BoostersJson(u);
			reply["boosterId"] = boosterId;
			Send(u, 8002, "useBooster", reply);
			if (u.table != null) Send(u.table.Other(u), 8002, "useBooster", (JsonObject)reply.DeepClone());
		}
	}
}
