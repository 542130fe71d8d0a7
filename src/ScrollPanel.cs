using UnityEngine;

public class ScrollPanel : MonoBase
{
	public UIGrid grid;
	
	/// <summary>
	/// Centers only when the grid has an enabled UICenterOnChild; otherwise nothing moves.
	/// </summary>
	public void GoToItem(string name)
	{
		GameObject go = grid.transform.FindChild(name).gameObject;
		UICenterOnChild scrollView = grid.GetComponent<UICenterOnChild>();
        
        if (scrollView != null && scrollView.enabled)
        {
            scrollView.CenterOn(go.transform);
        }
	}
}
