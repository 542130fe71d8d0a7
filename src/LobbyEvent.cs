/// <summary>
/// Carries a UserData in a CustomEvent whose type the constructor sets to LobbyEvent.
/// </summary>
public class LobbyEvent : CustomEvent
{
	public LobbyEvent(UserData userData) : base(string.Empty)
	{
		this.type = "LobbyEvent";
		this.userData = userData;
	}

	public const string LOBBY_EVENT = "LobbyEvent";

	public UserData userData;
}
