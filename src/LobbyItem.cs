/// <summary>
/// Lobby button that passes its clicks to the lobby's onLobbyItemClicked, which branches on this
/// GameObject's name. An item named TournamentButton starts disabled.
/// </summary>
public class LobbyItem : MonoBase
{
	private void Awake()
	{
		base.Awake();
		if (base.name == "TournamentButton")
		{
			base.GetComponent<UIButton>().isEnabled = false;
		}
	}

	private void OnClick()
	{
		DisplayManager.instance.lobby.onLobbyItemClicked(this);
	}

	public UILabel priceText;

	public UILabel entryFeeText;

	public UILabel levelText;

	public UILabel infoText;
}
