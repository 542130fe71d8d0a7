/*
 * Chip store product that adds a chip id to the shared purchase fields; the six constants are the
 * known chip ids, and the three-argument constructor records the id.
 */
using JsonFx.Json;

public class ChipData : PurchaseData
{
	public const string CHIP_ID_1 = "CHIP1";
	public const string CHIP_ID_2 = "CHIP2";
	public const string CHIP_ID_3 = "CHIP3";
	public const string CHIP_ID_4 = "CHIP4";
	public const string CHIP_ID_5 = "CHIP5";
	public const string CHIP_ID_6 = "CHIP6";
    
	public string chipId;
	public ChipData() { }

	public ChipData( string chipId, long chip, int price )
	{
		this.chipId = chipId;
	}
}
