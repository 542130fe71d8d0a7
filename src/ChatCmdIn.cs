/*
 * Incoming chat message: the sender, read from the JSON field fromUser, and a template id.
 */
using JsonFx.Json;

public class ChatCmdIn : DataClass
  {
    [JsonName("fromUser")]
    public UserData user;
    public int templateId;
  }
