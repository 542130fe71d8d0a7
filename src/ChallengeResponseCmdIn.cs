/*
 * Incoming challenge answer: JsonName maps requestTo and requestFrom onto the two users, and the
 * answer comes as an int.
 */
using JsonFx.Json;

public class ChallengeResponseCmdIn : DataClass
  {
    public int answer;
    
    [JsonName("requestTo")]
    public UserData userTo;
    [JsonName("requestFrom")]
    public UserData userFrom;
  }
