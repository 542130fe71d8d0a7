/// <summary>
/// Pairs a ball id with a hole id; the hole id is -1 unless the second constructor argument is
/// given.
/// </summary>
public class BallInHoleData
{
  public int ballId;
  public int holeId;
  
  public BallInHoleData ()
  {
  }
  
  public BallInHoleData (int ballId, int holeId = -1)
  {
    this.ballId = ballId;
    this.holeId = holeId;
  }
}
