/*
 * Store entry for a cue: its id, name, price with price type, and whether it is purchased.
 */
using UnityEngine;

public class CueData 
{
	public string cueId;
	public string cueName;
	public int price;
	public string priceType;
	public bool isPurchased;  
}
