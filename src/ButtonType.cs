/// <summary>
/// Four button choices, numbered 0 to 3 by default, so OK is the default value.
/// </summary>
public enum ButtonType
{
	OK,
	YES,
	NO,
	YES_NO
}
