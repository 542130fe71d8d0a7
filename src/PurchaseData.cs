/// <summary>
/// Purchase fields shared by chip and money products: price, currency, url, title, virtual amount,
/// store id and type.
/// </summary>
public class PurchaseData
{
	public float price;
	public string currency;
	public string url;
	public string title;
	public float virtual_amount;
	public string store_id;
	public string type;
}
