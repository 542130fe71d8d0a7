/*
 * Wraps a TcpClient that starts connecting as soon as it is constructed and exchanges UTF-8 text
 * messages, each ended by a NUL byte. Once connected, OnConnectionComplete opens the stream and
 * starts a read loop. Each DoRead splits the incoming bytes into messages, passes each one to
 * onRead and starts the next read. SendData appends the terminator to outgoing text. A disconnect
 * or error sets ConnectionManager.showDisconnectPopup, unless Close came first.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Text;

public class Socket
{
	public delegate void OnReadDelegate(string data);
	public delegate void OnConnectionCompleteDelegate();
	
	private OnReadDelegate onRead;
	private OnConnectionCompleteDelegate onConnectionCompleteDelegate;
	
	private string serverIp = "10.96.11.12";
	private int serverPort = 7679;
	public Socket(string ip, int port, OnReadDelegate onReadDelegate, OnConnectionCompleteDelegate onConnectionCompleteDelegate)
	{
		serverIp = ip;
		serverPort = port;
		onRead = onReadDelegate;
		this.onConnectionCompleteDelegate = onConnectionCompleteDelegate;
		Init ();
	}

	private void Init()
	{
		try
		{
			connection = new TcpClient();
			connection.SendBufferSize = READ_BUFFER_SIZE;
			connection.ReceiveBufferSize = READ_BUFFER_SIZE;
			
			// Both timeouts are in milliseconds, so 10 seconds each.
			connection.SendTimeout = 10000;
			connection.ReceiveTimeout = 10000;
			
			// LingerState Enabled:True LingerTime:0
			connection.LingerState = new LingerOption(true, 0);
			
			// Disables Nagle's algorithm, so small messages are sent without waiting to be
			// batched.
			connection.NoDelay = true;

			connection.BeginConnect(serverIp, serverPort, OnConnectionComplete, connection);
		}
		catch (Exception e)
		{
			OnConnectionError(e);
		}
	}
	
	private void OnConnectionComplete(IAsyncResult ar)
	{
		try
		{
			// Ends the connect, so a failed one throws here and goes to OnConnectionError.
			connection.EndConnect(ar);
			Log.p(this.ToString());
			
			stream = connection.GetStream();
			streamWriter = new StreamWriter(stream);
			// Every Write reaches the socket at once.
			streamWriter.AutoFlush = true;
			
			Log.p("Connected... -> serverIp:" + serverIp + " -> port:" + serverPort);
			
			stream.BeginRead(mainBuffer, 0, READ_BUFFER_SIZE, new AsyncCallback(DoRead), null);
			
			// Called once the stream and writer exist, so SendData works from this callback
			// onward.
			onConnectionCompleteDelegate();
		}
		catch (Exception e)
		{
			OnConnectionError(e);
		}
	}
	
	/// <summary>
	/// 1,024,000 bytes, used for both buffers and as the largest message kept.
	/// </summary>
	private const int READ_BUFFER_SIZE = (1024 * 1000);
	const char terminator = '\0';
	
	/// <summary>
	/// These persist between reads, so a message split across reads is put back together.
	/// </summary>
	int messageBufferCounter = 0;
	bool discardingMessage = false;
	byte[] mainBuffer = new byte[READ_BUFFER_SIZE];
	byte[] messageBuffer = new byte[READ_BUFFER_SIZE];
	
	private void DoRead(IAsyncResult ar)
	{
		try
		{
			int readBytes = stream.EndRead(ar);
			
			// EndRead returning 0 means the peer closed the connection, and no further read is
			// started.
			if (readBytes < 1)
			{
				OnDisconnect();
				return;
			}
			
			int mainBufferIndex = 0;

			while (readBytes > mainBufferIndex)
			{
				byte readByte = mainBuffer[mainBufferIndex];
				mainBufferIndex++;

				if (discardingMessage)
				{
					if (readByte == terminator)
					{
						discardingMessage = false;
					}
					continue;
				}

				// An oversized message is dropped. If the byte reached at the limit is the
				// terminator, the next message starts clean; otherwise bytes are skipped up to the
				// next terminator.
				if (messageBufferCounter >= READ_BUFFER_SIZE)
				{
					Log.p("Message larger than " + READ_BUFFER_SIZE + " bytes discarded");
					messageBuffer = new byte[READ_BUFFER_SIZE];
					messageBufferCounter = 0;
					discardingMessage = readByte != terminator;
					continue;
				}

				messageBuffer[messageBufferCounter] = readByte;
				messageBufferCounter++;

				if (readByte == terminator)
				{
					// The terminator is stored but left out of the text: bytes 'a','b',0 give a
					// counter of 3 and decode 2 bytes as "ab".
					string readData = Encoding.UTF8.GetString(messageBuffer, 0, messageBufferCounter - 1);
					
					Log.c ("<<<" + readData);
					
					onRead(readData);
					
					messageBuffer = new byte[READ_BUFFER_SIZE];
					messageBufferCounter = 0;
				}
			}

			// Every read gets a fresh buffer.
			mainBuffer = new byte[READ_BUFFER_SIZE];
			stream.BeginRead(mainBuffer, 0, READ_BUFFER_SIZE, new AsyncCallback(DoRead), null);
		}
		catch (Exception e)
		{
			OnConnectionError(e);
		}
	}
	
	public void SendData(string data)
	{
		Log.c(">>>" + data);
		
		// streamWriter is set only in OnConnectionComplete. The writer's default UTF-8 encodes
		// '\0' as the single 0 byte that DoRead splits on.
		streamWriter.Write(data + terminator);
		streamWriter.Flush();
	}

	public void Close()
	{
		// Set before the stream closes, so the failure of the pending read is not shown as a
		// disconnect.
		closed = true;
		stream.Close();
		connection.Close();
		
		Log.p("Socket Closed...");
	}
	
	TcpClient connection;
	NetworkStream stream;
	bool closed = false;
	StreamWriter streamWriter;

	public void SetOnReadDelegate(OnReadDelegate del)
	{
		onRead = del;
	}

	void OnDisconnect()
	{
		Log.p("Disconnect...");
		ConnectionManager.showDisconnectPopup = true;
	}
	
	void OnConnectionError(Exception e)
	{
		// A read ended by Close is no connection error.
		if (!closed)
			ConnectionManager.showDisconnectPopup = true;
		Log.p("Connection Error...\n" + e.ToString());
	}

	public override string ToString()
	{
		return string.Format("[Socket LingerState Enabled:{0}, NoDelay:{1}, ReceiveBufferSize:{2}, ReceiveTimeout:{3}, SendBufferSize:{4}, SendTimeout:{5}, DontFragment:{6}, Blocking:{7}, EnableBroadcast:{8}, Ttl:{9}, UseOnlyOverlappedIO:{10}, SocketType:{11}, LingerState LingerTime:{12} ]", connection.LingerState.Enabled, "|", connection.ReceiveBufferSize, connection.ReceiveTimeout, connection.SendBufferSize, connection.SendTimeout, connection.Client.DontFragment, connection.Client.Blocking, "|", connection.Client.Ttl, connection.Client.UseOnlyOverlappedIO, connection.Client.SocketType.ToString(), connection.LingerState.LingerTime);
	}
}
