/// <summary>
/// Ball group: balls 1-7 are FLAT, 9-15 the other group; NONE and NOT_SELECTED share 0.
/// </summary>
public enum BallType
{
	FLAT = -1,
	NONE = 0,
	NOT_SELECTED = 0,
	STRIPED = 1
}
