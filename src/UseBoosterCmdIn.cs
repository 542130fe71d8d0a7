/*
 * Incoming booster-use result with the user's booster list and the booster id.
 */
using UnityEngine;

public class UseBoosterCmdIn : DataClass
{
	public BoosterData[] userBoosters;
	public BoosterType boosterId;
}
