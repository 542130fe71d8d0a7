/// <summary>
/// Booster kinds numbered from one; TableUI maps each value minus one to its button.
/// </summary>
public enum BoosterType
{
	SPEED_STRIKE = 1,
	LONG_TARGET = 2,
	SMART_TARGET = 3
}
