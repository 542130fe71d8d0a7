/*
 * Outgoing request to use the booster of the given BoosterType.
 */
using UnityEngine;

public class UseBoosterCmdOut : DataClass 
{
	public BoosterType boosterId;
	
	public UseBoosterCmdOut ( BoosterType boosterId )
	{
		command = ConnectionConsts.UseBoosterCmdOut;
		this.boosterId = boosterId;
	}
}
