/// <summary>
/// Two phases; NOT_PLAYING is 0, so it is the default value.
/// </summary>
public enum PlayPhase
{
	NOT_PLAYING = 0,
	PLAYING = 1
}
