/// <summary>
/// A connection to the game server that ConnectionManager sends through and closes.
/// </summary>
public interface ISocket
{
	void SendData(string data);
	void Close();
}
