/*
 * On Awake, swaps each listed child's sprite for the one loaded from "sprites/<current sprite
 * name>@2x" in Resources.
 */
using UnityEngine;

public class GameTableUI : MonoBase
{
	private string[] assetNames = new string[]{"TableFrame","TableHoleDeep0","TableHoleDeep1","TableHoleDeep2","TableHoleDeep3","TableHoleDeep4","TableHoleDeep5","TablePlane"};
	
	protected void Awake () {
		foreach(string name in assetNames) {
			SpriteRenderer spriteRenderer = transform.FindChild(name).GetComponent<SpriteRenderer>();
			string newPath = "sprites/"+spriteRenderer.sprite.name+"@2x";
			spriteRenderer.sprite = Resources.Load<Sprite>(newPath);
		}
	}
}
