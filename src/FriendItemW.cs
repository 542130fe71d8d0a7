/*
 * Friend row variant that creates its own ProfilePicture under picturePlace on Awake. On each
 * update it loads the friend's picture by user id and shows the friend's level.
 */
using UnityEngine;

public class FriendItemW : FriendItem
{
	
    [HideInInspector]
    public ProfilePicture profilePicture = null;
    public GameObject picturePlace;
    public UILabel levelText;

    void Awake()
    {
    	// Hides the remove button and wires the click handlers before the picture is created.
    	base.Awake();
    	createProfilePicture();
    }
    
    private void createProfilePicture()
    {
        GameObject profilePictureClone = NGUITools.AddChild(picturePlace, DisplayManager.GetPrefab("ngui/components/ProfilePicture"));
        profilePicture = profilePictureClone.GetComponent<ProfilePicture>();
    }
	
    public override void UpdateData(FriendData friendData)
    {
    	base.UpdateData(friendData);
    	
    	profilePicture.CallImage(friendData.userId);
    	levelText.text = friendData.level.ToString();
    }
}
