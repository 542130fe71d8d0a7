/// <summary>
/// Event whose type is always PLAYING_STOP and that carries no other data.
/// </summary>
public class TableStateChangeEvent : CustomEvent
{
  public const string PLAYING_STOP = "PlayingStop";
  
  public TableStateChangeEvent () : base (string.Empty)
  {
    type = PLAYING_STOP;
  }
}
