/*
 * Command carrying a cue id. Both constructors set the command name, because the one-argument
 * constructor chains to the empty one.
 */
using System;

public class ChangeCueCmd : DataClass
{
  public string cueId;
  
  public ChangeCueCmd()
  {
    command = ConnectionConsts.ChangeCueCmd;
  }
  public ChangeCueCmd(String cueId) : this()
  {
    this.cueId = cueId;
  }
}
