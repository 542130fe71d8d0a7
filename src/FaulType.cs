/// <summary>
/// Fouls; each value from 0 up indexes StringConstants.FAUL_TYPE_MESSAGES.
/// </summary>
public enum FaulType
{
	NO_FAUL = -1,
	NO_HIT_BALL = 0,
	WHITE_BALL_IN = 1,
	NO_HIT_BAND = 2,
	HIT_WRONG_BALL = 3,
	HIT_BLACK_BALL = 4,
	OPENING_NOT_4_BAND = 5,
	OPENING_BLACK_IN = 6,
	OPENING_WHITE_BLACK_IN = 7
}
