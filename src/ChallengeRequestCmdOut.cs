/*
 * Outgoing challenge request; the target user id is written to JSON under requestTo, and the
 * constructor sets the command name.
 */
using JsonFx.Json;

public class ChallengeRequestCmdOut : DataClass
  {
    [JsonName("requestTo")]
    public string userId;
    public ChallengeRequestCmdOut(string userId)
    {
    this.command = ConnectionConsts.ChallengeRequestCmdOut;
      this.userId = userId;
    }
  }
