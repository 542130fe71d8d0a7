using UnityEngine;

/// <summary>
/// Shows which balls of the player's group are still on the table.
/// </summary>
public class BallsPanel : MonoBase
{
	public BallType ballType;
	/// <summary>
	/// One icon per ball, indexed by ball id minus one.
	/// </summary>
	public GameObject[] balls;

	public void updateBalls(int[] inBalls)
	{
		for (int i = 0; i < balls.Length; i++)
		{
			int ballId = i + 1;
			bool show = ballType != BallType.NONE && BallBase.BallTypeOf(ballId) == ballType
				&& System.Array.IndexOf(inBalls, ballId) < 0;
			NGUITools.SetActive(balls[i], show);
		}
	}
}
