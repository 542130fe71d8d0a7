/// <summary>
/// A room's rules value; 0 is the plain 8-ball game.
/// </summary>
public class RuleType
{
	public const int BLACK_HOLE = 1;
}
