/// <summary>
/// Shot kinds with fixed values 0 to 3; NORMAL, at 0, is the default.
/// </summary>
public enum HitType
{
	NORMAL = 0,
	BALL_HAND = 1,
	BALL_SELECT = 2,
	OPENING = 3
}
