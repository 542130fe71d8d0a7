/// <summary>
/// Runs the in-table settings panel, where each button hides the panel and then opens a popup or
/// leaves the table. Leaving an online game asks for confirmation through the info popup, and
/// LeaveTableCommandOut is sent only if the player picks YES. Leaving an offline game stops offline
/// play, shows the lobby and hides the game and table UI without asking. A mouse-down outside the
/// panel also hides it.
/// </summary>
public class SettingsPanel : Popup
{
	protected override void Update()
	{
		base.Update();
	}

	public void OnSettingsClicked()
	{
		DisplayManager.instance.ShowSettingsPopup();
		DisplayManager.instance.HideSettingsPanel();
	}

	public void OnLeaveClicked()
	{
		DisplayManager.instance.HideSettingsPanel();
		if (!Game.isOfflineGame)
		{
			DisplayManager.instance.ShowInfoPopup();
			// leaveTable is the info popup's callback and receives the button the player pressed.
			DisplayManager.instance.infoPopup.init(StringConstants.CONFIRMATION_LEAVE_TABLE, ButtonType.YES_NO, string.Empty, new InfoPopup.OnUserAction(this.leaveTable));
		}
		else
		{
			OfflineManager.StopOfflinePlay();
			DisplayManager.instance.ShowLobby();
			DisplayManager.instance.game.gameObject.SetActive(false);
			DisplayManager.instance.HideTableUI();
		}
	}

	private void leaveTable(ButtonType buttonType)
	{
		if (buttonType == ButtonType.YES)
		{
			ConnectionManager.Send(new LeaveTableCommandOut(), false, false);
		}
	}

	public void OnBoostersClicked()
	{
		DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_BOOSTER);
		DisplayManager.instance.HideSettingsPanel();
	}

	public void OnCuesClicked()
	{
		DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_CUE);
		DisplayManager.instance.HideSettingsPanel();
	}

	protected override void OnMouseDownOut()
	{
		DisplayManager.instance.HideSettingsPanel();
		base.OnMouseDownOut();
	}
}
