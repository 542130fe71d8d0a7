/// <summary>
/// Holds a booster's type, its display name and a count.
/// </summary>
public class BoosterData
  {
    public BoosterType boosterId;
    public string boosterName;
    public int count;
  }
