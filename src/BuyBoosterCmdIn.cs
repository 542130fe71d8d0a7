/// <summary>
/// Incoming command data holding an array of the user's boosters and a packet id.
/// </summary>
public class BuyBoosterCmdIn : DataClass
  {
    public BoosterData[] userBoosters;
    public string packetId;
  }
