/*
 * Sends and receives UTF-8 datagrams through a UdpClient bound to one host and port. The
 * constructor starts a background thread that connects the client and then loops while readEnable
 * is true, passing the text of each datagram to the read delegate, which SetOnReadDelegate can
 * replace. SendData starts a new background thread for each message, and sendThread keeps only the
 * latest one. Close clears readEnable, closes the client and aborts both threads.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class SocketUDP : ISocket
  {
  private string host = string.Empty;
  private int port;
  private SocketThread.OnReadDelegate onReadDelegate;
  
  private bool readEnable;
  /// <summary>
  /// Background threads do not keep the process alive on exit.
  /// </summary>
  private Thread receiveThread;
  private Thread sendThread;
  private UdpClient client;

  public SocketUDP (string _host, int _port, SocketThread.OnReadDelegate _onReadDelegate)
  {
    host = _host;
    port = _port;
    onReadDelegate = _onReadDelegate;
    init();
  }
  private void init()
  {
    client = new UdpClient();
    readEnable = true;
    receiveThread = new Thread(new ThreadStart(() =>
    {
      DoRead();
    }));
    receiveThread.IsBackground = true;
    receiveThread.Start();
  }
  private void DoRead()
  {
    Log.p("UDP DoRead called");
    
    // Connect sets the default remote host, which lets DoSend call Send without an endpoint. A
    // send that runs before this line throws inside DoSend and is only logged.
    client.Connect(host, port);
    while (readEnable)
    {
      // An exception in one pass is logged, and the loop tries again as long as readEnable is
      // true.
      try
      {
        Log.p("DoRead:", client.Available, client.Client.Connected);
        
        byte[] receivedData = new byte[SocketThread.READ_BUFFER_SIZE];
        IPEndPoint anyIp = new IPEndPoint(IPAddress.Any, 0);
        EndPoint ep = anyIp;
        
        Log.p(3);
        
        // Blocks until a datagram arrives. ep receives the sender's address, which is not used
        // afterwards.
        int receivedLength = client.Client.ReceiveFrom(receivedData, ref ep);
        Log.p(4, "data length:", receivedData.Length);
        
        // Decodes only the received length, not the whole buffer.
        string data = Encoding.UTF8.GetString(receivedData, 0, receivedLength);
        
        Log.c("UDP<< " + data);
        onReadDelegate(data);
      }
      catch (Exception e)
      {
        Log.w(e.ToString());
      }
    }
  }
  public void SendData(string message)
  {
    // Each message gets its own thread, so the order in which messages go out is not guaranteed.
    sendThread = new Thread(new ThreadStart(() =>
    {
      DoSend(message);
    }));
    sendThread.IsBackground = true;
    sendThread.Start();
  }
  private void DoSend(string message)
  {
    try
    {
      byte[] data = Encoding.UTF8.GetBytes(message);
      Log.c("UDP>>" + data.Length + ":" + message);
      client.Send(data, data.Length);
    }
    catch (Exception e)
    {
      Log.w(e.Message);
    }
  }
  public void Close()
  {
    // readEnable is cleared before the client closes, so the loop stops after the exception from
    // the closed socket instead of retrying.
    readEnable = false;
    client.Close();
    if (receiveThread != null)
      receiveThread.Abort();
    if (sendThread != null)
      sendThread.Abort();
  }
  
  public void SetOnReadDelegate(SocketThread.OnReadDelegate del)
  {
    onReadDelegate = del;
  }
}
