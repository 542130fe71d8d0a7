/// <summary>
/// A table keeps WAITING until its game is played; GAME_STARTED marks a game joined after it began.
/// </summary>
public enum TableState
{
	WAITING = 0,
	PLAYING = 1,
	GAME_STARTED = 2,
	HALF_GAME_STARTED = 3
}
