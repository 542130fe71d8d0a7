/// <summary>
/// Outgoing challenge answer; its constructor sets ConnectionConsts.ChallengeResponseCmdOut as the
/// command and stores the answer.
/// </summary>
public class ChallengeResponseCmdOut : DataClass
  {
    public int answer;
    public ChallengeResponseCmdOut(int answer)
    {
    this.command = ConnectionConsts.ChallengeResponseCmdOut;
      this.answer = answer;
    }
  }
