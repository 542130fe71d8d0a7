/*
 * Exchanges zero-byte-terminated text messages with a server over one TCP connection. The
 * constructor starts an asynchronous connect. When the connect completes, the writer is set up,
 * the connection-complete delegate runs, and a separate read thread loops while the static
 * ReadEnable is true. The read loop collects incoming bytes into messageBuffer until it meets a
 * zero byte, then decodes them as UTF-8 and passes the text to onRead; SendData adds the
 * terminator on the way out. Close sets the per-instance closed flag, which silences OnDisconnect
 * and OnConnectionError; otherwise those two raise ConnectionManager.showDisconnectPopup and clear
 * ReadEnable.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading;

public class SocketThread : ISocket
{
  /// <summary>
  /// Used as the size of both byte buffers and of the socket's send and receive buffers.
  /// </summary>
  public const int READ_BUFFER_SIZE = 1000000;

  public delegate void OnConnectionCompleteDelegate ();
  public delegate void OnReadDelegate (string data);
  private const char terminator = '\0';

  /// <summary>
  /// Static, so every SocketThread shares it. It is set to true just before the read thread starts
  /// and cleared by Close, OnDisconnect and OnConnectionError.
  /// </summary>
  public static bool ReadEnable = false;

  /// <summary>
  /// Both the address and the port are overwritten by the constructor before Init uses them.
  /// </summary>
  private string serverIp = "10.96.11.12";
  private int serverPort = 7679;

  private byte[] mainBuffer = new byte[READ_BUFFER_SIZE];
  /// <summary>
  /// Holds the bytes of the message in progress across Read calls, so a message split over two
  /// reads is joined here.
  /// </summary>
  private byte[] messageBuffer = new byte[READ_BUFFER_SIZE];
  /// <summary>
  /// Next free index in messageBuffer, reset to 0 after each complete message.
  /// </summary>
  private int messageBufferCounter = 0;
  
  private TcpClient connection;
  // Set by Close; unlike ReadEnable it belongs to this connection alone.
  private bool closed = false;
  private NetworkStream stream;
  private StreamWriter streamWriter;
  
  OnReadDelegate onRead;
  OnConnectionCompleteDelegate onConnectionCompleteDelegate;
  
  public SocketThread (string ip, int port, OnReadDelegate onReadDelegate, OnConnectionCompleteDelegate onConnectionCompleteDelegate)
  {
    serverIp = ip;
    serverPort = port;
    onRead = onReadDelegate;
    this.onConnectionCompleteDelegate = onConnectionCompleteDelegate;
    
    Init ();
  }
  private void Init ()
  {
    try {
      connection = new TcpClient ();
      connection.SendBufferSize = connection.ReceiveBufferSize = READ_BUFFER_SIZE;
      // Timeouts are in milliseconds, so both are 10 seconds.
      connection.SendTimeout = connection.ReceiveTimeout = 10000;
      // Lingering enabled with a zero timeout makes Close drop unsent data and reset the
      // connection instead of waiting.
      connection.LingerState = new LingerOption (true, 0);
      // Turns off Nagle's algorithm so that short messages are sent at once.
      connection.NoDelay = true;
      
      // Returns immediately and OnConnectionComplete runs later on a callback thread. If the
      // socket did not connect, GetStream throws there, and the exception reaches
      // OnConnectionError.
      connection.BeginConnect (serverIp, serverPort, OnConnectionComplete, connection);

    } catch (Exception e) {
      OnConnectionError (e);
    }
  }
  
  private void OnConnectionComplete (IAsyncResult ar)
  {
    try {
      Log.p (ar.ToString ());
      stream = connection.GetStream ();
      streamWriter = new StreamWriter (stream);
      // AutoFlush pushes each Write straight to the network stream.
      streamWriter.AutoFlush = true;
      
      Log.p ("Connected... -> serverIp:" + serverIp + " -> port:" + serverPort);

      // Runs on the connect callback thread, before the read thread exists.
      onConnectionCompleteDelegate.Invoke ();
      
      Thread readThread = new Thread (new ThreadStart (() => {
        DoRead ();
      }));
      // Must be set before Start, or DoRead's loop could see false and exit at once.
      ReadEnable = true;
      readThread.Start ();
    } catch (Exception e) {
      OnConnectionError (e);
    }
  }
  
  private void DoRead ()
  {
    try {
      while (ReadEnable) {
        if (stream.CanRead) {
          int readSize = 0;
          int offset = 0;
          
          // Read blocks until data arrives. Zero bytes means the server closed the connection, or
          // Close did.
          readSize = stream.Read (mainBuffer, 0, READ_BUFFER_SIZE);
          if( readSize < 1) {
            OnDisconnect();
            return;
          }
          
          // Copies every byte, the terminator included. For the bytes h, i, 0 the counter reaches
          // 3, and the first 2 bytes decode as "hi".
          while (readSize > offset) {
            byte ch = mainBuffer [offset];
            
            // A message longer than READ_BUFFER_SIZE with no zero byte runs past messageBuffer,
            // and the resulting IndexOutOfRangeException ends the loop through OnConnectionError.
            messageBuffer [messageBufferCounter] = ch;
            messageBufferCounter++;
            
            offset ++;
            
            if (ch == 0) {
              // The length is counter minus one, which leaves the terminator out of the text.
              string data = System.Text.Encoding.UTF8.GetString (messageBuffer, 0, messageBufferCounter - 1);
              
              Log.c ("<<<" + data);
              onRead (data);
              
              // The next message starts again at index 0, in a new buffer.
              messageBuffer = new byte[READ_BUFFER_SIZE];
              messageBufferCounter = 0;
            }
          }
          mainBuffer = new byte[READ_BUFFER_SIZE];
        }
      }
    } catch (Exception e) {
      // Any exception ends the read loop, including the one Read throws after Close has closed the
      // stream.
      OnConnectionError (e);
    }
  }
  
  /// <summary>
  /// Throws a NullReferenceException if called before the connection completes, because
  /// streamWriter is still null until then.
  /// </summary>
  public void SendData (string data)
  {
    Log.c (">>>" + data);

    // Appends the same terminator that DoRead uses to split incoming messages.
    streamWriter.Write (data + terminator);
    streamWriter.Flush ();
  }
  public void Close ()
  {
    closed = true;
    if (stream != null)
      stream.Close ();
    if (connection != null)
      connection.Close ();
    // ReadEnable is cleared after the stream is closed; the blocked Read then returns zero or
    // throws, and DoRead exits either way.
    ReadEnable = false;
    Log.p ("Socket Closed...");
  }

  
  /// <summary>
  /// This only raises the popup flag and stops reading. The socket itself stays open until Close.
  /// A read ended by this connection's own Close is no lost connection, and leaves ReadEnable,
  /// which a newer connection may have set, alone.
  /// </summary>
  private void OnDisconnect ()
  {
    if (closed)
      return;
    Log.p ("Disconnect...");
    ConnectionManager.showDisconnectPopup = true;
    ReadEnable = false;
  }
  private void OnConnectionError (Exception e)
  {
    // A read or connect ended by Close is no connection error either.
    if (closed)
      return;
    ConnectionManager.showDisconnectPopup = true;
    ReadEnable = false;
    Log.p ("Connection Error...\n" + e.ToString ());
  }
  public override string ToString ()
  {
    return string.Format ("[Socket LingerState Enabled:{0}, NoDelay:{1}, ReceiveBufferSize:{2}, ReceiveTimeout:{3}, SendBufferSize:{4}, SendTimeout:{5}, DontFragment:{6}, Blocking:{7}, EnableBroadcast:{8}, Ttl:{9}, UseOnlyOverlappedIO:{10}, SocketType:{11}, LingerState LingerTime:{12} ]", connection.LingerState.Enabled, "|", connection.ReceiveBufferSize, connection.ReceiveTimeout, connection.SendBufferSize, connection.SendTimeout, connection.Client.DontFragment, connection.Client.Blocking, "|", connection.Client.Ttl, connection.Client.UseOnlyOverlappedIO, connection.Client.SocketType.ToString (), connection.LingerState.LingerTime);
  }
}
