/// <summary>
/// Mobile row in the top-25 list. Awake finds the PlayerProfile and NumberLabel children.
/// UpdateData converts the entry to a UserData through Top25Popup, formats the name with
/// GetNameString, and shows the profile with its rank.
/// </summary>
public class Top25ItemM : MonoBase
{
	private void Awake()
	{
		base.Awake();
		this.playerProfile = base.transform.FindChild("PlayerProfile").GetComponent<PlayerProfile>();
		this.rankText = base.transform.FindChild("NumberLabel").GetComponent<UILabel>();
	}

	public void UpdateData(FooterItemData footerItemData)
	{
		this.footerItemData = footerItemData;
		UserData userData = Top25Popup.getUserData(footerItemData);
		// The formatted name is written back onto the returned UserData before it is displayed.
		userData.userName = StringUtil.GetNameString(userData.userName);
		this.playerProfile.UpdateUserData(userData);
		this.rankText.text = footerItemData.rank.ToString();
	}

	public PlayerProfile playerProfile;

	public UILabel rankText;

	public FooterItemData footerItemData;
}
