/// <summary>
/// Mobile variant of the table screen.
/// </summary>
public class TableUIM : TableUI
{
}
