using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Server;

/// <summary>
/// A second player for tests: speaks the client's protocol over TCP (DataPackage JSON, '\0' framing,
/// raw deflate + Base64 when compressed), logs in as a guest or a Facebook user, sends commands and
/// takes the ones received. A received package is the envelope with "data" parsed into JSON.
/// </summary>
public class ProtocolClient : IDisposable
{
	readonly TcpClient tcp;
	readonly List<JsonObject> received = new List<JsonObject>();
	public string Id;

	public ProtocolClient(int port)
	{
		tcp = new TcpClient("127.0.0.1", port);
		new Thread(Read) { IsBackground = true }.Start();
	}

	/// <summary>Logs in a new guest (uid "0").</summary>
	public static ProtocolClient Guest(int port)
	{
		ProtocolClient c = new ProtocolClient(port);
		c.LogIn(new JsonObject { ["uid"] = "0", ["type"] = 2 });
		return c;
	}

	/// <summary>Logs in a Facebook user: the login hash over HTTP, then the login with its Facebook data.</summary>
	public static ProtocolClient Facebook(int port, int httpPort, string uid, string name)
	{
		string token = "token-" + uid;
		string answer = new HttpClient().PostAsync("http://127.0.0.1:" + httpPort + "/login_hash",
			new FormUrlEncodedContent(new Dictionary<string, string> { ["uid"] = uid, ["access_token"] = token })).Result.Content.ReadAsStringAsync().Result;
		ProtocolClient c = new ProtocolClient(port);
		c.LogIn(new JsonObject
		{
			["uid"] = uid, ["name"] = name, ["secret"] = (string)JsonNode.Parse(answer)["hash"], ["type"] = 2, ["accessToken"] = token,
			["facebookData"] = new JsonObject { ["firstName"] = name.Split(' ')[0], ["locale"] = "en_US", ["installedFriends"] = new JsonArray() }
		});
		return c;
	}

	void LogIn(JsonObject body)
	{
		Send(1000, body);
		JsonObject login = Wait(1000);
		if ((int)login["error_code"] != 0) throw new InvalidOperationException("login failed: " + login.ToJsonString());
		Id = (string)login["data"]["user"]["uid"];
	}

	public void Send(int command, JsonObject body)
	{
		string data = body.ToJsonString();
		JsonObject package = new JsonObject { ["command"] = command, ["command_name"] = null, ["error_code"] = 0, ["compressed"] = true, ["encrypted"] = false, ["data"] = PoolServer.Compress(data) };
		byte[] bytes = Encoding.UTF8.GetBytes(package.ToJsonString() + "\0");
		tcp.GetStream().Write(bytes, 0, bytes.Length);
	}

	/// <summary>Takes the first received package of the command (and matching the condition), or null.</summary>
	public JsonObject Take(int command, Func<JsonObject, bool> match = null)
	{
		lock (received)
		{
			JsonObject p = received.FirstOrDefault(r => (int)r["command"] == command && (match == null || match(r)));
			if (p != null) received.Remove(p);
			return p;
		}
	}

	/// <summary>Waits (without running client frames) for a package of the command.</summary>
	public JsonObject Wait(int command, Func<JsonObject, bool> match = null, int seconds = 10)
	{
		for (DateTime end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(10))
		{
			JsonObject p = Take(command, match);
			if (p != null) return p;
		}
		throw new TimeoutException("no command " + command);
	}

	void Read()
	{
		List<byte> message = new List<byte>();
		byte[] buffer = new byte[65536];
		try
		{
			int n;
			while ((n = tcp.GetStream().Read(buffer, 0, buffer.Length)) > 0)
				for (int i = 0; i < n; i++)
				{
					if (buffer[i] != 0) { message.Add(buffer[i]); continue; }
					JsonObject package = JsonNode.Parse(Encoding.UTF8.GetString(message.ToArray())).AsObject();
					message.Clear();
					string data = (string)package["data"];
					package["data"] = JsonNode.Parse((bool)package["compressed"] ? PoolServer.Decompress(data) : data);
					lock (received) received.Add(package);
				}
		}
		catch (Exception) { }
	}

	public void Dispose() { tcp.Close(); }
}
