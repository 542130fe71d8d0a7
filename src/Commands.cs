/// <summary>
/// Command ids OfflineManager handles locally while practising.
/// </summary>
public class Commands
{
	public const int HIT = ConnectionConsts.EndTurnCmd;
	public const int TURN_CHANGE = ConnectionConsts.TurnChangeCmd;
	public const int ROOM_JOIN = ConnectionConsts.JoinRoomCmdIn;
	public const int USER_INIT = 2001;
	public const int USER_READY = 2002;
	public const int ROOM_LIST_UPDATE = 2003;
	public const int HIT_ERROR = 2004;
}
