/// <summary>
/// Event for a user action, typed START_HIT unless another type such as USE_BOOSTER is given; the
/// caller sets boosterType.
/// </summary>
public class UserInteractionEvent : CustomEvent
{
  public const string START_HIT = "StartHit";
  public const string USE_BOOSTER = "UseBooster";
  
  public BoosterType boosterType;
  
  public UserInteractionEvent (string type = START_HIT) : base (string.Empty)
  {
    this.type = type;
  }
}
