/*
 * Command carrying a cue id; only the one-argument constructor sets the command name, and the
 * empty one leaves it unset.
 */
using System;
public class BuyCueCmd : DataClass
{
  public string cueId;
  
  public BuyCueCmd()
  {
  }
  
  public BuyCueCmd(String cueId)
  {
    this.command = ConnectionConsts.BuyCueCmd;
    this.cueId = cueId;
  }
}
