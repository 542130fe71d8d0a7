using System.Collections;
using UnityEngine;

public class ProfilePicture : MonoBase
{
	private UITexture sprite;
	public string userId;
	
	public void CallImage(string userId)
	{
		// The texture is fetched lazily; without a UITexture the call does nothing.
		if (sprite == null)
		{
			sprite = GetComponent<UITexture>();
			
			if (sprite == null) 
			{
				return;
			}
		}
		
		transform.FindChild("BackGround").GetComponent<UISprite>().depth = sprite.depth;
		
		// The same id again does not reload; a new id clears the old picture first.
		if (this.userId != userId)
		{
			this.userId = userId;
			// The old picture is freed, not only dropped.
			if (sprite.mainTexture != null)
				Destroy(sprite.mainTexture);
			sprite.mainTexture = null;
			
			// Coroutines need an active object; the id is still stored here either way.
			if (NGUITools.GetActive(gameObject))
			{
				StartCoroutine(LoadImage("https://graph.facebook.com/v2.2/" + userId + "/picture?type=large"));
			}
		}
	}
	
	IEnumerator LoadImage(string imageUrl)
	{
		var url = new WWW(imageUrl);
		yield return url;
		if (url.bytesDownloaded != 978 && url.error == null)
		{
		    // Each read of url.texture makes a new texture, so the size comes from textFb2, which
		    // LoadImageIntoTexture sizes to the image.
		    Texture2D textFb2 = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		    url.LoadImageIntoTexture(textFb2);
		    float tmpW = textFb2.width;
		    float tmpH = textFb2.height;
		    // The short side is 100 and the long side is capped at 120: 200x100 becomes 120x100,
		    // and a square becomes 100x100.
		    if (tmpW / tmpH > 1)
		    {
		        tmpW = tmpW / tmpH * 100;
		        tmpW = Mathf.Min(120, tmpW);
		        tmpH = 100;
		    }
		    else
		    {
		        tmpH = tmpH / tmpW * 100;
		        tmpH = Mathf.Min(120, tmpH);
		        tmpW = 100;
		    }
		    sprite.width = (int)tmpW;
		    sprite.height = (int)tmpH;
		    sprite.mainTexture = textFb2;
		}
	}
}
