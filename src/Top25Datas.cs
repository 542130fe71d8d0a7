/*
 * Daily and weekly lists of ranked player rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class Top25Datas
{
	public List<FooterItemData> daily;
	public List<FooterItemData> weekly;

	public Top25Datas() {}
}
