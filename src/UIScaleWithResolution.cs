/*
 * Scales this object uniformly by the screen's aspect ratio relative to 2048x1536. For example, a
 * 1920x1080 screen gives 1.778 / 1.333 = 1.33.
 */
using UnityEngine;

public class UIScaleWithResolution : MonoBehaviour
{
	private float defaultRatio;
	private float defaultHeight = 1536.0f;
	private float defaultWidth = 2048.0f;
	
	void Awake()
	{
		defaultRatio = defaultWidth / defaultHeight;
		
		float ratio = 1.0f * Screen.width / Screen.height;
		float scale = ratio / defaultRatio;

		gameObject.transform.localScale = new Vector3(scale, scale, scale);
	}
}
