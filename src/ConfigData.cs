/// <summary>
/// Logging switches, both on by default, plus FPS-log settings defaulting to a count of 10, a
/// minimum of 30 fps and a time of 30.
/// </summary>
public class ConfigData
{
	public bool isLogEnable = true;
	
	public bool isFpsLogEnable = true;
	public int countForFpsLog = 10;
	public int minFps = 30;	
	public float timeForFpsLog = 30;
}
