/// <summary>
/// User kinds from 1 to 3; INVALID is 0, so it is the default value.
/// </summary>
public enum UserType
{
	INVALID = 0,
	FACEBOOK = 1,
	ANDROID = 2,
	STANDALONE = 3
}
