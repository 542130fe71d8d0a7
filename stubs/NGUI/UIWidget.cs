// Stand-in for NGUI's widgets (the UI library is not available here): UIWidget and the label, sprite and texture widgets keep their values; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public struct AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = (int)System.Math.Floor(absolute + 0.5f);
		}
	}

	public int depth;
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
	public AnchorPoint leftAnchor;
	public AnchorPoint rightAnchor;
	public AnchorPoint topAnchor;
	public AnchorPoint bottomAnchor;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Anchors all four sides to the target; the callers then set each side's offsets.
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = topAnchor.target = bottomAnchor.target = t;
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Material material;
	Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (material != null ? material.mainTexture : null); }
		set { mTexture = value; }
	}

	// Takes the size of the texture shown.
	public void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		width = tex.width;
		height = tex.height;
	}
}

public class UIPanel : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
	// NGUI's pixel-perfect root: one local unit of the tree is one pixel of the screen's height.
	void Awake() { float s = 2f / Screen.height; transform.localScale = new Vector3(s, s, s); }
}
