/*
 * Centers the grid on a named child through UICenterOnChild, and does nothing when that component
 * is missing or disabled.
 */
using UnityEngine;

public class ScrollPanel : MonoBase
{
	public UIGrid grid;
	
	public void GoToItem(string name)
	{
		GameObject item = grid.transform.FindChild(name).gameObject;
		UICenterOnChild centerOnChild = grid.GetComponent<UICenterOnChild>();
        
        if (centerOnChild != null && centerOnChild.enabled)
        {
            centerOnChild.CenterOn(item.transform);
        }
	}
}
