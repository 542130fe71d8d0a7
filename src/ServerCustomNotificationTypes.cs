/// <summary>
/// Holds the notification type string the server uses for a scheduled restart.
/// </summary>
public static class ServerCustomNotificationTypes
{
	public static string RESTART = "schedule_restart";
}
