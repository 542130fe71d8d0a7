/// <summary>
/// Connection server command numbers
/// </summary>
public class ConnectionConsts
{
    //main table inputs
    public const int LoginCmdIn = 1000;
    /// <summary>
    /// Login uses 1000 in both directions; each In/Out pair below shares one number the same way,
    /// so only the suffix tells which direction a handler deals with.
    /// </summary>
    public const int LoginCmdOut = 1000;

    /// <summary>
    /// Joining a room has only an incoming constant.
    /// </summary>
    public const int JoinRoomCmdIn = 1001;

    public const int QuickPlayCmdOut = 1003;
    public const int QuickPlayCmdIn = 1003;
    /// <summary>
    /// Leaving quick play is outgoing only, next to the shared quick play number 1003.
    /// </summary>
    public const int QuickPlayRemoveCmdOut = 1004;
    
    public const int JoinTableCmdIn = 1005;

    public const int LeaveTableCmd = 1006;

    public const int PlayAgainCmd = 1007;

    public const int ChatCmdOut = 1011;
    public const int ChatCmdIn = 1011;

    public const int UserInfoChangeCmd = 1020;

    public const int ChallengeRequestCmdOut = 1021;
    public const int ChallengeRequestCmdIn = 1021;
   
    public const int ChallengeResponseCmdOut = 1022;
    public const int ChallengeResponseCmdIn = 1022;

    /// <summary>
    /// These two incoming server notifications sit outside the 1000s sequence, at 1983 and 1984.
    /// </summary>
    public const int ServerCustomNotificationCmdIn = 1983;

    public const int ServerAdvancedCustomNotificationCmdIn = 1984;
    // Profile/stores

    public const int UserInfoCmdOut = 1100;
    /// <summary>
    /// Profile and chip commands use the 1100 range.
    /// </summary>
    public const int UserInfoCmdIn = 1100;
    
    public const int ChipRefreshCmdOut = 1101;
    public const int ChipRefreshCmdIn = 1101;
    
    // Friends

    public const int FriendStatusChangeCmdIn = 3005;
    /// <summary>
    /// Friend commands use the 3000s, and a status change arrives only from the server.
    /// </summary>
    public const int FriendRequestCmdIn = 3006;
    public const int FriendRequestCmdOut = 3006;
    public const int FriendDeleteCmdIn = 3007;
    public const int FriendDeleteCmdOut = 3007;
    public const int FriendRespondCmdIn = 3008;
    public const int FriendRespondCmdOut = 3008;

    // Game specific
    public const int TurnChangeCmd = 5004;
    //event from player to stasrt hitting
    public const int HitCmd = 5001;
    /// <summary>
    /// Game-play commands span 5001 to 5009; names with no suffix are used for whichever direction
    /// needs them.
    /// </summary>
    public const int TableSimulationCmdIn = 5002;
    public const int TableSimulationCmdOut = 5002;

    public const int EndTurnCmd = 5003;
    //after the game ends
    public const int GameEndCmdIn = 5005;

    public const int CueMoveCmd = 5006;
    
    public const int WhiteBallMoveCmd = 5007;

    public const int SpinSelectCmd = 5008;

    public const int SelectHoleCmd = 5009;
    // Settings

    public const int SettingsCmdIn = 6000;
    /// <summary>
    /// Settings use one number, 6000, in both directions.
    /// </summary>
    public const int SettingsCmdOut = 6000;

    //*********************
    // Store/Inventory
    public const int BuyCueCmd = 8000;

    // not used
    public const int BuyBoosterCmdIn = 8001;
    public const int BuyBoosterCmdOut = 8001;

    public const int UseBoosterCmdIn = 8002;
    public const int UseBoosterCmdOut = 8002;

    /// <summary>
    /// Store commands use the 8000s, and ping sits alone at 8888.
    /// </summary>
    public const int ChangeCueCmd = 8003;

    //******** PING
    public const int PingCmd = 8888;
}
