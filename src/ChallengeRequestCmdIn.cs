/*
 * Incoming challenge request: JsonName maps requestFrom and requestTo onto two users, and a time
 * value comes with them.
 */
using JsonFx.Json;

public class ChallengeRequestCmdIn : DataClass
  {
    [JsonName("requestFrom")]
    public UserData userRequestFrom;
    [JsonName("requestTo")]
    public UserData userRequestTo;
    
    public int time;
  }
