/// <summary>
/// Lobby variant with a room scroll panel; its override just calls the base.
/// </summary>
public class LobbyM : Lobby
{
	public override void UpdateRoomData(RoomData roomData)
	{
		base.UpdateRoomData(roomData);
	}

	public HorizontalScrollPanel roomList;
}
