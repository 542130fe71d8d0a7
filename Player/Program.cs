// The start: does the host's part for the client (settings, level 0, the frame loop, typed input).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public class Program
{
	public static void Main(string[] args)
	{
		string server = "127.0.0.1:7691", http = "http://127.0.0.1:7692", data = "player-data";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--server") server = args[i + 1];
			else if (args[i] == "--http") http = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
		}
		Start(server, http, data);

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lines.Add(line); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		Stopwatch clock = Stopwatch.StartNew();
		double next = 0, resume = 0, last = 0;
		while (true)
		{
			while (clock.Elapsed.TotalSeconds >= resume && lines.TryTake(out string line))
			{
				if (line.Trim() == "quit")
				{
					Host.Quit();
					return;
				}
				resume = clock.Elapsed.TotalSeconds + Command(line);
			}
			if (lines.IsCompleted && clock.Elapsed.TotalSeconds >= resume || Application.quitRequested)
			{
				Host.Quit();
				return;
			}
			// As Unity's deltaTime: the real time since the last frame (at most a third of a second), so game time keeps up with the clock when frames are slow.
			double now = clock.Elapsed.TotalSeconds;
			Host.Frame((float)Math.Min(now - last, 1.0 / 3));
			last = now;
			next = Math.Max(next + 1.0 / 60, now);
			int ms = (int)(next * 1000 - clock.ElapsedMilliseconds);
			if (ms > 0)
				Thread.Sleep(ms);
		}
	}

	/// <summary>Points the client at the server and loads level 0, as the Player starts it.</summary>
	public static void Start(string server, string http, string dataPath)
	{
		string[] hostPort = server.Split(':');
		DataManager.SERVER_URL = hostPort[0];
		DataManager.SERVER_PORT = int.Parse(hostPort[1]);
		DataManager.SERVER_PATH = http;
		DataManager.UPLOAD_IMG_URL = http + "/image.php";
		DataManager.UPLOAD_IMG_PATH = http + "/scr/";
		Directory.CreateDirectory(dataPath);
		Host.Init(Path.GetFullPath(dataPath));
		Host.RegisterLevel(0, () => Host.LoadView("Main"));
		Host.LoadLevel(0);
	}

	/// <summary>Runs one typed command; returns the seconds to wait before the next one.</summary>
	public static double Command(string line)
	{
		string rest = line.Trim();
		string verb = Next(ref rest);
		try
		{
			switch (verb)
			{
				case "click": Host.Click(rest.Trim('"')); break;
				case "press": Host.Press(rest.Trim('"')); break;
				case "release": Host.Release(rest.Trim('"')); break;
				case "type": { string path = Next(ref rest); Host.Type(path, rest); break; }
				case "slide": { string path = Next(ref rest); Host.Slide(path, float.Parse(rest, CultureInfo.InvariantCulture)); break; }
				case "mouse":
					{
						string state = Next(ref rest);
						float x = float.Parse(Next(ref rest), CultureInfo.InvariantCulture), y = float.Parse(rest, CultureInfo.InvariantCulture);
						bool down = state == "down" || (state == "move" && Input.GetMouseButton(0));
						Host.SetMouse(x, y, down);
						break;
					}
				case "key":
					{
						string key = Next(ref rest);
						if (key == "down") Host.KeyDown(rest); else if (key == "up") Host.KeyUp(rest); else { Host.KeyDown(key); Host.KeyUp(key); }
						break;
					}
				case "wait": return double.Parse(rest, CultureInfo.InvariantCulture);
				case "screen": Console.Write(Host.Screen()); break;
				case "": break;
				default: Console.WriteLine("unknown command: " + verb); break;
			}
		}
		catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			Console.WriteLine(verb + ": " + e.Message);
		}
		return 0;
	}

	/// <summary>Takes the first word, or a "quoted" path with spaces, off the line.</summary>
	private static string Next(ref string rest)
	{
		rest = rest.TrimStart();
		int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
		string word = end < 0 ? rest.Trim('"') : rest.Substring(rest.StartsWith("\"") ? 1 : 0, end - (rest.StartsWith("\"") ? 1 : 0));
		rest = end < 0 ? string.Empty : rest.Substring(end + 1).TrimStart();
		return word;
	}
}
