/// <summary>
/// Extends BoosterData with a packet id, a price type and a price.
/// </summary>
public class BoosterPacketData : BoosterData
  {
    public string packetId;
    public string priceType;
    public int price;
  }
