using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Table screen: both player profiles, the prize, the ball panel, spin and booster buttons.
/// </summary>
public class TableUI : MonoBase
{
	public List<PlayerProfile> players;
	public UILabel prizeText;
	public SpinInteraction spinInteraction;
	public BallsPanel ballPanel;
	/// <summary>
	/// One button per booster, indexed by BoosterType value minus one.
	/// </summary>
	public UIButton[] boosterButtons;

	private bool _playingEnabled;

	public bool playingEnabled
	{
		get { return _playingEnabled; }
		set
		{
			_playingEnabled = value;
			for (int i = 0; i < boosterButtons.Length; i++)
			{
				BoosterData booster = DataManager.instance.GetBoosterData((BoosterType)(i + 1));
				boosterButtons[i].isEnabled = value && booster != null && booster.count > 0;
			}
		}
	}

	public PlayerProfile getProfile(string userId)
	{
		return players.Find(p => p.userId == userId);
	}

	/// <summary>
	/// The local player takes the first profile, as in the start and end popups.
	/// </summary>
	public void updatePlayerProfile(UserData[] users)
	{
		UserData[] ordered = (UserData[])users.Clone();
		int me = System.Array.FindIndex(users, u => u.userId == DataManager.instance.myUserData.userId);
		if (me > 0)
		{
			ordered[me] = users[0];
			ordered[0] = users[me];
		}
		for (int i = 0; i < players.Count && i < ordered.Length; i++)
		{
			players[i].IsInGame = true;
			players[i].UpdateUserData(ordered[i]);
		}
	}

	public void updatePlayerProfile(UserData user)
	{
		PlayerProfile profile = getProfile(user.userId);
		if (profile != null)
			profile.UpdateUserData(user);
	}

	public void reset()
	{
		ballPanel.ballType = BallType.NONE;
		ballPanel.updateBalls(new int[0]);
		spinInteraction.reset();
		foreach (PlayerProfile p in players)
			p.stopTimer();
	}

	public void opponentSelectedBooster(BoosterType boosterType)
	{
		DisplayManager.instance.ShowMessagePanel(Localization.Get("Boosters." + boosterType));
	}

	// The used booster's button stays off until playing is enabled again.
	private void useBooster(BoosterType boosterType)
	{
		boosterButtons[(int)boosterType - 1].isEnabled = false;
		ConnectionManager.Send(new UseBoosterCmdOut(boosterType), false, false);
	}

	private void OnSpeedStrikeClicked()
	{
		useBooster(BoosterType.SPEED_STRIKE);
	}

	private void OnLongTargetClicked()
	{
		useBooster(BoosterType.LONG_TARGET);
	}

	private void OnSmartTargetClicked()
	{
		useBooster(BoosterType.SMART_TARGET);
	}
}
