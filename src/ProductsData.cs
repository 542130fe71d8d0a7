/// <summary>
/// Store catalogue holding an array of chip products and an array of money products under cash.
/// </summary>
public class ProductsData 
{
	public ChipData[] chip;
	public MoneyData[] cash;

}
