/// <summary>
/// Event whose type is the string passed in, such as MOUSE_CLICK, with no other data.
/// </summary>
public class InputEvent : CustomEvent
{
  public const string MOUSE_CLICK = "mouseClick";
  public InputEvent (string _type) : base(string.Empty)
  {
    type = _type;
  }
}
