/// <summary>
/// Event carrying a BallInHoleData. The base is built with an empty string, and then the type is
/// set to BALL_IN_HOLE_EVENT.
/// </summary>
public class BallInHoleEvet : CustomEvent
{
  public const string BALL_IN_HOLE_EVENT = "BallInHoleEvet";
  
  public BallInHoleData data;
  
  public BallInHoleEvet (BallInHoleData data) : base (string.Empty)
  {
    type = BALL_IN_HOLE_EVENT;
    this.data = data;
  }
}
