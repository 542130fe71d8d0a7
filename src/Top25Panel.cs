/// <summary>
/// Holds only two integer constants: 0 for TYPE_DAILY and 1 for TYPE_WEEKLY.
/// </summary>
public class Top25Panel
{
	public const int TYPE_DAILY = 0;
	public const int TYPE_WEEKLY = 1;
}
