/// <summary>
/// Web variant of the table screen.
/// </summary>
public class TableUIW : TableUI
{
}
