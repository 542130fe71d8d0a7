/// <summary>
/// A room's rules value; 0 is the plain 8-ball game.
/// </summary>
public enum RuleType
{
	BLACK_HOLE = 1
}
