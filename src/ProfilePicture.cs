/*
 * Downloads a user's Facebook profile picture into this object's UITexture and sizes the widget to
 * the image's aspect ratio. CallImage reloads only when the id changes. It destroys the previous
 * texture first.
 */
using System.Collections;
using UnityEngine;

public class ProfilePicture : MonoBase
{
	private UITexture uiTexture;
	public string userId;
	
	public void CallImage(string userId)
	{
		if (uiTexture == null)
		{
			uiTexture = GetComponent<UITexture>();
			
			if (uiTexture == null) 
			{
				return;
			}
		}
		
		transform.FindChild("BackGround").GetComponent<UISprite>().depth = uiTexture.depth;
		
		if (this.userId != userId)
		{
			this.userId = userId;
			// The old picture is freed, not only dropped.
			if (uiTexture.mainTexture != null)
				Destroy(uiTexture.mainTexture);
			uiTexture.mainTexture = null;
			
			// Coroutines cannot start on an inactive object. An inactive picture therefore records
			// the new id and stays blank, and a later call with the same id does not load it.
			if (NGUITools.GetActive(gameObject))
			{
				StartCoroutine(LoadImage("https://graph.facebook.com/v2.2/" + userId + "/picture?type=large"));
			}
		}
	}
	
	IEnumerator LoadImage(string imageUrl)
	{
		var request = new WWW(imageUrl);
		yield return request;
		if (request.bytesDownloaded != 978 && request.error == null)
		{
		    // Each read of request.texture makes a new texture, so the size comes from picture, which
		    // LoadImageIntoTexture sizes to the image.
		    Texture2D picture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		    request.LoadImageIntoTexture(picture);
		    float width = picture.width;
		    float height = picture.height;
		    // The shorter side becomes 100, and the longer side is scaled by the ratio but capped
		    // at 120. For example, 110x100 stays 110x100, 300x100 becomes 120x100, and a square
		    // becomes 100x100.
		    if (width / height > 1)
		    {
		        width = width / height * 100;
		        width = Mathf.Min(120, width);
		        height = 100;
		    }
		    else
		    {
		        height = height / width * 100;
		        height = Mathf.Min(120, height);
		        width = 100;
		    }
		    uiTexture.width = (int)width;
		    uiTexture.height = (int)height;
		    uiTexture.mainTexture = picture;
		}
	}
}
