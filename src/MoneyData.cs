/*
 * Money store product that adds a money id to the shared purchase fields; the six constants are
 * the known money ids, and the three-argument constructor records the id.
 */
using JsonFx.Json;

public class MoneyData : PurchaseData
{
	public const string MONEY_ID_1 = "MONEY1";
	public const string MONEY_ID_2 = "MONEY2";
	public const string MONEY_ID_3 = "MONEY3";
	public const string MONEY_ID_4 = "MONEY4";
	public const string MONEY_ID_5 = "MONEY5";
	public const string MONEY_ID_6 = "MONEY6";
	
    public string moneyId;
    public MoneyData() { }

	public MoneyData( string moneyId, int money, int price ) 
	{ 
		this.moneyId = moneyId; 
	}
}
