/*
 * Daily bonus amounts in chips and money, both stored as 64-bit values.
 */
using UnityEngine;

public class DailyBonusData
{
	public long chips;
	public long money;
}
