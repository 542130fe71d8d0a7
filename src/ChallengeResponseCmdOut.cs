public class ChallengeResponseCmdOut : DataClass
  {
    public int answer;
    public ChallengeResponseCmdOut(int answer)
    {
    // The command id tells the server which request this payload belongs to.
    this.command = 1022;
      this.answer = answer;
    }
  }
