/*
 * Fills four stat labels from StatsData: wins over games played, a floored win percentage, the win
 * streak and play time as hours:minutes.
 */
using UnityEngine;

public class StatisticPanel : MonoBase
{
	public UILabel winCountText;
	public UILabel winPercentText;	
	public UILabel winRunText;	
	public UILabel gameTimeText;	
	
	public void UpdateData(StatsData stats)
	{
		if(stats == null)
		{
			return;
		}
		
		winCountText.text = stats.winCount.ToString() + "/" + stats.gameCount;
		
		// Example: 7 wins of 9 games gives 77.7, floored to 77.
		int winPerCent = Mathf.FloorToInt(stats.winCount * 1.0f / stats.gameCount * 100);

        winPerCent = Mathf.Max(winPerCent, 0);

		winPercentText.text = "%" + winPerCent;
		
		winRunText.text = stats.winStraight.ToString();
		
		string gameTimeString = string.Empty;
		
		// gameTime is in seconds. For example, 3725 gives 1 hour and (3725 - 3600) / 60 = 2
		// minutes, shown as 01:02.
		long hours = stats.gameTime / 3600;
		gameTimeString += addZeroToTime(hours.ToString()) + ":";
		
		long min = stats.gameTime - hours * 60 * 60;
		min/=60;
		gameTimeString += addZeroToTime(min.ToString());
		
		gameTimeText.text = gameTimeString;
	}
	
	private string addZeroToTime(string time)
	{
		string ret;
		if(time.Length < 2)
		{
			ret = "0" + time;
		}
		else
		{
			ret = time;
		}
		
		return ret;
	}
}
