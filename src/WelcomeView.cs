/*
 * Login screen offering Facebook and guest sign-in. EnableButtons shows those two buttons and
 * keeps the e-mail button hidden. Choosing either sign-in hides all three buttons, and they stay
 * hidden until EnableButtons is called again.
 */
using UnityEngine;

public class WelcomeView : MonoBase
{
	private void Awake()
	{
		base.Awake();
		this.FacebookButton = base.transform.FindChild("FacebookButton").GetComponent<UIButton>();
		this.GuestButton = base.transform.FindChild("GuestButton").GetComponent<UIButton>();
		this.EMailButton = base.transform.FindChild("EMailButton").GetComponent<UIButton>();
		this.EnableButtons();
	}

	private void DisableButtons()
	{
		NGUITools.SetActive(this.FacebookButton.gameObject, false);
		NGUITools.SetActive(this.GuestButton.gameObject, false);
		NGUITools.SetActive(this.EMailButton.gameObject, false);
	}

	public void EnableButtons()
	{
		NGUITools.SetActive(this.FacebookButton.gameObject, true);
		NGUITools.SetActive(this.GuestButton.gameObject, true);
		NGUITools.SetActive(this.EMailButton.gameObject, false);
	}

	public void OnFacebookButtonClicked()
	{
		this.DisableButtons();
		FacebookUtils.LoginFacebook();
	}

	public void OnGuestButtonClicked()
	{
		this.DisableButtons();
		string storedUserId = StorageUtil.ReadUserId();
		LoginCmdOut cmd;
		// A guest with no stored user id logs in with the user id "0"; otherwise the stored id is
		// sent. Both commands carry the device's unique identifier.
		if (storedUserId == string.Empty)
		{
			cmd = new LoginCmdOut(string.Empty, "0", string.Empty, string.Empty, SystemInfo.deviceUniqueIdentifier, string.Empty, new FacebookData(), 0, string.Empty);
		}
		else
		{
			cmd = new LoginCmdOut(string.Empty, storedUserId, string.Empty, string.Empty, SystemInfo.deviceUniqueIdentifier, string.Empty, new FacebookData(), 0, string.Empty);
		}
		ConnectionManager.Send(cmd, false, false);
	}

	/// <summary>
	/// The e-mail button's handler has an empty body.
	/// </summary>
	public void OnMailButtonClicked()
	{
	}

	private UIButton FacebookButton;

	private UIButton GuestButton;

	private UIButton EMailButton;
}
