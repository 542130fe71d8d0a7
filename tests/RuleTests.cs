/*
 * Checks client pieces that need no running client: compact movement JSON, compressed package
 * sending, '\0' framing in the socket thread, chip and name strings and room order. Write uses the
 * client's own writer settings, so the JSON matches what the client sends.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JsonFx.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the start and account jobs rest on.
/// </summary>
public class RuleTests
{
	private static string Write(object value)
	{
		StringBuilder sb = new StringBuilder();
		new JsonWriter(sb, JSONConverters.jsonWriterSettings).Write(value);
		return sb.ToString();
	}

	[Fact]
	public void MovementDataConvertsCompactly()
	{
		// Zero values are dropped: the position's y and the whole zero velocity vanish, leaving
		// "c" and "p" with only x and z.
		MovementData data = new MovementData { count = 7, position = new Vector3(1.5f, 0, -2), velocity = Vector3.zero };
		string json = Write(data);
		Assert.Equal("{\"c\":7,\"p\":{\"x\":1.5,\"z\":-2}}", json);

		MovementData read = new JsonReader(json, JSONConverters.jsonReaderSettings).Deserialize<MovementData>();
		Assert.Equal(7, read.count);
		Assert.Equal(new Vector3(1.5f, 0, -2), read.position);
		Assert.Equal(Vector3.zero, read.velocity);
		// A missing inHole reads back as -1, while a given one is kept; JSON without "c" fails to
		// read at all.
		Assert.Equal(-1, read.inHole);
		Assert.Equal(1, new JsonReader("{\"c\":1,\"inHole\":1}", JSONConverters.jsonReaderSettings).Deserialize<MovementData>().inHole);
		Assert.ThrowsAny<Exception>(() => new JsonReader("{\"p\":{\"x\":1}}", JSONConverters.jsonReaderSettings).Deserialize<MovementData>());
	}

	private class CapturingSocket : ISocket
	{
		public string sent;
		public void SendData(string data) { sent = data; }
		public void Close() { }
	}

	[Fact]
	public void CompressedPackageRoundTrip()
	{
		CapturingSocket socket = new CapturingSocket();
		ConnectionManager.socket = socket;
		ConnectionManager.SendThread(new ChatCmdOut(5), false, true);
		ConnectionManager.socket = null;

		DataPackage package = new JsonReader(socket.sent).Deserialize<DataPackage>();
		Assert.Equal(1011, package.command);
		Assert.True(package.compressed);
		// Data that differs from the plain JSON proves it was compressed, and decompressing gives
		// the plain JSON back.
		Assert.NotEqual("{\"templateId\":5}", package.data);
		Assert.Equal("{\"templateId\":5}", StringUtil.DeCompress(package.data));
	}

	[Fact]
	public void SocketThreadFramesMessages()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		List<string> read = new List<string>();
		SocketThread socket = new SocketThread("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, data => { lock (read) read.Add(data); }, () => { });
		using (TcpClient peer = listener.AcceptTcpClient())
		{
			NetworkStream stream = peer.GetStream();
			// One message is split over two writes 200 ms apart, with its two-byte 'ü' in the
			// second part, then two messages come in one write: all three must come out whole and
			// in order.
			stream.Write(Encoding.UTF8.GetBytes("{\"a\":"));
			stream.Flush();
			Thread.Sleep(200);
			stream.Write(Encoding.UTF8.GetBytes("\"ü\"}\0"));
			Thread.Sleep(200);
			stream.Write(Encoding.UTF8.GetBytes("x\0y\0"));
			for (int i = 0; i < 50 && read.Count < 3; i++)
				Thread.Sleep(50);
			socket.Close();
		}
		listener.Stop();
		Assert.Equal(new[] { "{\"a\":\"ü\"}", "x", "y" }, read);
	}

	[Fact]
	public void ChipAndNameStrings()
	{
		Assert.Equal("999", StringUtil.GetChipString(999));
		// 1005 gives "1K" and 2000000 gives "2M" because zero decimals are dropped, while 1500
		// keeps them as "1.50K".
		Assert.Equal("1K", StringUtil.GetChipString(1005));
		Assert.Equal("1.50K", StringUtil.GetChipString(1500));
		Assert.Equal("1.23M", StringUtil.GetChipString(1234567));
		Assert.Equal("2M", StringUtil.GetChipString(2000000));
		// First word plus the last word's initial; a single name uses its own initial.
		Assert.Equal("Anna L.", StringUtil.GetNameString("Anna Maria Lee"));
		Assert.Equal("Cher C.", StringUtil.GetNameString("Cher"));
	}

	[Fact]
	public void RoomsOrderedByBet()
	{
		GameObject holder = new GameObject("Rooms");
		holder.SetActive(false);
		DataManager data = holder.AddComponent<DataManager>();
		data.SetRooms(new[] {
			new RoomData { roomId = 7, bet = 5000 }, new RoomData { roomId = 3, bet = 100 }, new RoomData { roomId = 9, bet = 1000 } });
		Assert.Equal(new[] { 3, 9, 7 }, data.roomDatas.ConvertAll(r => r.roomId));
		Assert.Equal(2, data.GetRoomIndex(7));
		Assert.Equal(0, data.GetRoomIndex(42));
	}
}
