/// <summary>
/// Event wrapping a DataClass command under a type the caller chooses, such as COMMAND_SEND.
/// </summary>
public class CommandEvent : CustomEvent
{
  public const string COMMAND_SEND = "CommandSend";
  
  public DataClass command;
  
  public CommandEvent (string type, DataClass command) : base (string.Empty)
  {
    this.type = type;
    this.command = command;
  }
}
