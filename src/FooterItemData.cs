/*
 * Ranked player row; the JSON keys uid and name map to userId and userName.
 */
using UnityEngine;
using JsonFx.Json;


public class FooterItemData 
{
	[JsonName("uid")]
	public string userId;
	[JsonName("name")]
	public string userName;
	public int rank;
	public int level;
	public long chips;
	
	public FooterItemData() {}
}
