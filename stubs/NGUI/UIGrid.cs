// Stand-in for NGUI's layout helpers (the UI library is not available here): UIGrid places its active children in cells, UICenterOnChild moves its grid to a child, UIScrollView has no scroll bars to refresh.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Active children in order: along a row, a new line after maxPerLine (0 = one line).
	public void Reposition()
	{
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	// NGUI refreshes the scroll bars from the content here; these views have none, so nothing changes.
	public void UpdatePosition()
	{
	}
}

public class UICenterOnChild : MonoBehaviour
{
	// Moves this grid inside its scroll view so that the child sits at the scroll view's centre (its origin).
	public void CenterOn(Transform target)
	{
		if (target == null || target.parent != transform) return;
		Vector3 p = target.localPosition;
		transform.localPosition = new Vector3(-p.x * transform.localScale.x, -p.y * transform.localScale.y, transform.localPosition.z);
	}
}
