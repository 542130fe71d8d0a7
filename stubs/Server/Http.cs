// Stand-in for the game's server (not available here): HTTP side (config, leaderboard, products, purchase verify, login hash, fps log, screenshot, bug report).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server
{
	public partial class PoolServer
	{
		public const string PURCHASE_SALT = "HASH_SALT_PLACEHOLDER", REPORT_KEY = "REPORT_KEY_PLACEHOLDER";
		public string LoginKey = "LOGIN_KEY", ReceiptKey = "billing-stand-in-key";
		public JsonObject Config = new JsonObject { ["isLogEnable"] = true, ["isFpsLogEnable"] = true, ["countForFpsLog"] = 10, ["minFps"] = 30, ["timeForFpsLog"] = 30 };
		public readonly List<string> FpsLogs = new List<string>();
		public readonly List<Dictionary<string, string>> Reports = new List<Dictionary<string, string>>();
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public readonly Dictionary<string, string> LoginHashes = new Dictionary<string, string>();
		readonly HashSet<string> receipts = new HashSet<string>();
		HttpListener http;

		public static string Md5(string s)
		{
			return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
		}

		void StartHttp()
		{
			http = new HttpListener();
			http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
			http.Start();
			new Thread(() =>
			{
				while (http.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = http.GetContext(); }
					catch { return; }
					ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
				}
			}) { IsBackground = true }.Start();
		}

		void StopHttp()
		{
			try { http.Stop(); http.Close(); } catch { }
		}

		// Catalogue of chip and cash packs; store ids and titles are the billing stand-in's (stubs/Unibill/catalogue.json).
		public JsonObject Products()
		{
			JsonArray chip = new JsonArray(), cash = new JsonArray();
			long[] chips = { 50000, 300000, 1000000 }, money = { 20, 120, 300 };
			string[] chipTitles = { "50K Chips (Pool)", "300K Chips (Pool)", "1M Chips (Pool)" };
			float[] prices = { 0.99f, 4.99f, 9.99f };
			for (int i = 0; i < 3; i++)
			{
				chip.Add(new JsonObject { ["chipId"] = "CHIP" + (i + 1), ["price"] = prices[i], ["currency"] = "USD", ["url"] = "http://127.0.0.1:" + httpPort + "/products/chips_pack_" + (i + 1),
					["title"] = chipTitles[i], ["virtual_amount"] = chips[i], ["store_id"] = "chips_pack_" + (i + 1), ["type"] = "chip" });
				cash.Add(new JsonObject { ["moneyId"] = "MONEY" + (i + 1), ["price"] = prices[i], ["currency"] = "USD", ["url"] = "http://127.0.0.1:" + httpPort + "/products/cash_pack_" + (i + 1),
					["title"] = money[i] + " Cash (Pool)", ["virtual_amount"] = money[i], ["store_id"] = "cash_pack_" + (i + 1), ["type"] = "cash" });
			}
			return new JsonObject { ["chip"] = chip, ["cash"] = cash };
		}

		void Serve(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath, reply;
			int status = 200;
			try
			{
				Dictionary<string, string> form = new Dictionary<string, string>();
				Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
				if (ctx.Request.HttpMethod == "POST") ReadForm(ctx.Request, form, files);
				Console.WriteLine("<< http " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
				lock (Sync) reply = Answer(path, ctx.Request.QueryString["path"], form, files, ref status);
			}
			catch (Exception e) { status = 500; reply = "{\"status\":false,\"error\":" + JsonValue.Create(e.Message).ToJsonString(JsonOpts) + "}"; }
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			try // the listener may be stopped meanwhile
			{
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = "application/json";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close();
			}
			catch { }
		}

		string Answer(string path, string query, Dictionary<string, string> form, Dictionary<string, byte[]> files, ref int status)
		{
			string F(string k) { string v; return form.TryGetValue(k, out v) ? v : ""; }
			if (path == "/pool_config") return Config.ToJsonString(JsonOpts);
			if (path == "/leaderboard")
				return new JsonObject { ["daily"] = Top25(Now() - 86400), ["weekly"] = Top25(Now() - 7 * 86400) }.ToJsonString(JsonOpts);
			if (path.StartsWith("/products/get_products/")) return Products().ToJsonString(JsonOpts);
			if (path == "/fps_log") { FpsLogs.Add(F("json")); return "{\"status\":true}"; }
			if (path == "/login_hash")
			{
				if (F("uid") == "" || F("access_token") == "") return "{\"status\":false}";
				string hash = Md5(F("uid") + F("access_token") + LoginKey);
				LoginHashes[F("uid")] = hash;
				return new JsonObject { ["status"] = true, ["hash"] = hash }.ToJsonString(JsonOpts);
			}
			if (path == "/image.php")
			{
				foreach (KeyValuePair<string, byte[]> f in files) Files[(query ?? "") + "/" + f.Key] = f.Value;
				return "{\"status\":true}";
			}
			if (path == "/bugreport")
			{
				if (F("hash") != Md5(F("user_id") + F("time") + REPORT_KEY)) { status = 403; return "{\"status\":false}"; }
				Reports.Add(form);
				return "{\"status\":true}";
			}
			if (path == "/order/verify/android")
			{
				JsonNode item = Products()[F("item_type")]?.AsArray().FirstOrDefault(p => (string)p["store_id"] == F("item"));
				JsonNode receipt = null;
				try { receipt = JsonNode.Parse(F("json")); } catch { }
				User u = Find(F("uid"));
				if (u == null || item == null || receipt == null || F("hash") != Md5(F("uid") + F("virtual_amount") + F("item") + F("item_type") + F("time") + PURCHASE_SALT)
					|| F("signature") != Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(ReceiptKey), Encoding.UTF8.GetBytes(F("json")))) || S(receipt, "productId") != F("item") || receipts.Contains(F("signature")))
				{
					status = 403;
					return "{\"status\":false}";
				}
				receipts.Add(F("signature"));
				long amount = (long)item["virtual_amount"];
				if (F("item_type") == "chip") u.chips += amount; else u.money += amount;
				return new JsonObject { ["uid"] = u.id, ["virtual_amount"] = amount, ["item"] = F("item"), ["item_type"] = F("item_type"), ["signature"] = F("signature"), ["json"] = F("json") }.ToJsonString(JsonOpts);
			}
			status = 404;
			return "{\"status\":false}";
		}

		JsonArray Top25(long since)
		{
			int rank = 0;
			return new JsonArray(Users.Values.Where(u => u.lastSeen >= since).OrderByDescending(u => u.chips).Take(25)
				.Select(u => (JsonNode)new JsonObject { ["uid"] = u.id, ["name"] = u.name, ["rank"] = ++rank, ["level"] = u.level, ["chips"] = u.chips }).ToArray());
		}

		static void ReadForm(HttpListenerRequest request, Dictionary<string, string> form, Dictionary<string, byte[]> files)
		{
			MemoryStream ms = new MemoryStream();
			request.InputStream.CopyTo(ms);
			byte[] body = ms.ToArray();
			string type = request.ContentType ?? "";
			if (!type.StartsWith("multipart/form-data"))
			{
				foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = pair.Split('=', 2);
					form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
				}
				return;
			}
			byte[] boundary = Encoding.ASCII.GetBytes("--" + type.Split("boundary=")[1].Trim('"'));
			int pos = IndexOf(body, boundary, 0);
			while (pos >= 0)
			{
				int start = pos + boundary.Length + 2;
				int next = IndexOf(body, boundary, start);
				if (next < 0 || start >= body.Length) break;
				int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
				string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
				byte[] value = body.Skip(headerEnd + 4).Take(next - 2 - headerEnd - 4).ToArray();
				string name = Between(headers, "name=\"", "\""), file = Between(headers, "filename=\"", "\"");
				if (file != null) files[file] = value;
				if (name != null) form[name] = file != null ? file : Encoding.UTF8.GetString(value);
				pos = next;
			}
		}

		static string Between(string s, string a, string b)
		{
			int i = s.IndexOf(a);
			return i < 0 ? null : s.Substring(i + a.Length, s.IndexOf(b, i + a.Length) - i - a.Length);
		}

		static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			for (int i = from; i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j]) j++;
				if (j == pattern.Length) return i;
			}
			return -1;
		}
	}
}
