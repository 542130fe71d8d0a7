/*
 * Mobile settings popup that shows at most one Facebook button: logout when the SDK is initialized
 * and logged in, login for a guest otherwise, and neither in any other case. Both buttons are
 * hidden first, so a state left over from an earlier opening never remains.
 */
using UnityEngine;

public class SettingsPopupM : SettingsPopup
{
	protected override void OnEnable()
	{
		base.OnEnable();
		UIButton facebookButton = base.transform.FindChild("FacebookButton").GetComponent<UIButton>();
		UIButton facebookLoginButton = base.transform.FindChild("FacebookLoginButton").GetComponent<UIButton>();
		NGUITools.SetActive(facebookButton.gameObject, false);
		NGUITools.SetActive(facebookLoginButton.gameObject, false);
		if (FB.IsInitialized && FB.IsLoggedIn)
		{
			NGUITools.SetActive(facebookButton.gameObject, true);
		}
		else if (DataManager.instance.isGuest)
		{
			NGUITools.SetActive(facebookLoginButton.gameObject, true);
		}
		this.SetBackgroundAnchorAsRoot("Background");
		this.SetBackButtonAnchorAsRoot("BackButton");
	}

	public void OnFacebookButtonClicked()
	{
		if (FB.IsInitialized && FB.IsLoggedIn)
		{
			FacebookUtils.LogOut();
		}
	}

	public void OnFacebookLoginButtonClicked()
	{
		// Login goes through the connection manager's reload handler, as if OK were pressed.
		ConnectionManager.instance.reloadClicked(ButtonType.OK);
	}
}
