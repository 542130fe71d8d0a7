/// <summary>
/// Outgoing command whose constructor sets ConnectionConsts.BuyBoosterCmdOut as the command and
/// stores the packet id.
/// </summary>
public class BuyBoosterCmdOut : DataClass
  {
    public string packetId;
    public BuyBoosterCmdOut(string packetId)
    {
      this.command = ConnectionConsts.BuyBoosterCmdOut;
      this.packetId = packetId;
    }
  }
