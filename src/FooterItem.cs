/*
 * Shows one leaderboard footer entry. Awake creates a profile picture from a prefab under
 * picturePlace. UpdateData then fills the picture, level, chip, rank and name labels from a
 * FooterItemData. UpdateData needs Awake to have run first, because it uses profilePicture.
 */
using UnityEngine;

public class FooterItem : MonoBase
{
	private void Awake()
	{
		base.Awake();
		this.createProfilePicture();
	}

	private void createProfilePicture()
	{
		GameObject profilePictureClone = NGUITools.AddChild(this.picturePlace, DisplayManager.GetPrefab("ngui/components/ProfilePicture", false));
		this.profilePicture = profilePictureClone.GetComponent<ProfilePicture>();
	}

	public void UpdateData(FooterItemData footerItemData)
	{
		this.footerItemData = footerItemData;
		this.profilePicture.CallImage(footerItemData.userId);
		this.levelText.text = footerItemData.level.ToString();
		this.chipText.text = "$" + StringUtil.GetChipString(footerItemData.chips);
		// The entry whose GameObject is named FooterItemChamp keeps its rank label unchanged.
		if (base.name != "FooterItemChamp")
		{
			this.rankText.text = footerItemData.rank.ToString();
		}
		this.nameText.text = StringUtil.GetNameString(footerItemData.userName);
	}

	public UILabel nameText;

	public UILabel levelText;

	public UILabel chipText;

	public UILabel rankText;

	[HideInInspector]
	public ProfilePicture profilePicture;

	public GameObject picturePlace;

	public FooterItemData footerItemData;
}
