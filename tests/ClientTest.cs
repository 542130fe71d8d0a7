using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the real client as the Player starts it, against the server stand-in run in this process.
/// </summary>
public abstract class ClientTest : IDisposable
{
	protected PoolServer server;
	protected int tcpPort, httpPort;
	protected string dataDir = Path.Combine(Path.GetTempPath(), "client-test-" + Guid.NewGuid().ToString("N"));

	protected ClientTest(bool startServer = true)
	{
		ConnectionManager.showDisconnectPopup = ConnectionManager.isWelcomViewEnable = ConnectionManager.isFacebookCallEnable = false;
		Game.isOfflineGame = false;
		FB.Logout();
		FB.Profile = null;
		Unibiller.Reset();
		tcpPort = FreePort();
		httpPort = FreePort();
		if (startServer)
			StartServer();
		StartClient();
	}

	protected void StartClient()
	{
		Program.Start("127.0.0.1:" + tcpPort, "http://127.0.0.1:" + httpPort, dataDir);
	}

	// Quits as the program does. The closed connection's read thread is given time to end first (it clears the read flag
	// that every connection shares, so ending during the next start would stop that start's reads), and the commands
	// still queued from it are dropped, so the next start begins with none.
	protected static void Quit()
	{
		Host.Quit();
		Thread.Sleep(200);
		ArrayList pool = (ArrayList)typeof(ConnectionManager).GetField("commandPool", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		lock (pool) pool.Clear();
	}

	protected void StartServer()
	{
		server = new PoolServer(tcpPort, httpPort);
		server.Start();
	}

	public static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	protected static bool Active(string path)
	{
		return GameObject.Find(path) != null;
	}

	protected static void Until(Func<bool> condition, float seconds = 10)
	{
		Assert.True(Host.RunUntil(condition, seconds), "condition not met in time; screen:\n" + Host.Screen());
	}

	// The mouse over a point of the table, seen from the main camera (1280×720, looking down on it).
	protected static void MouseAt(float x, float z, bool down)
	{
		Host.SetMouse((x / 27.73f + 1) * 640, ((z + 3.6f) / 15.6f + 1) * 360, down);
	}

	protected static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	protected const string Welcome = "UI Root/MobileViews/WelcomeView";
	protected const string Lobby = "UI Root/LobbyM";

	protected void LoginAsGuest()
	{
		Until(() => Active(Welcome + "/GuestButton"));
		Host.Click(Welcome + "/GuestButton");
		Until(() => Active(Lobby) && DataManager.instance.myUserData != null && DataManager.instance.chipDatas != null);
	}

	protected User ServerUser(string id)
	{
		lock (server.Sync)
			return server.Users[id];
	}

	public virtual void Dispose()
	{
		Thread.Sleep(200);
		Quit();
		server?.Stop();
		Assert.Empty(Host.Exceptions);
	}
}
