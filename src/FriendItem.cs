/*
 * Row in a friends list that shows one FriendData and sends the matching server command when a
 * button is clicked. UpdateData first hides the optional controls. It then turns on one of four:
 * the challenge button, the playing label, the invite button or the offline label, chosen from the
 * online, availability and installed flags. The remove button shows only for friends that are not
 * Facebook friends. The click handlers read friendData, so UpdateData must run before any button
 * is pressed.
 */
using UnityEngine;

public class FriendItem : MonoBase
{
	public UIButton removeButton;
	public UIButton inviteButton;
	public UIButton challengeButton;
	public UIButton challengedButton;
	public UILabel playingText;
	public UILabel offlineText;
	
	public FriendData friendData;
	
    protected void Awake()
    {
    	base.Awake();
        // Remove starts hidden; UpdateData decides whether it shows.
        NGUITools.SetActive(removeButton.gameObject, false);
        removeButton.GetComponent<UIEventListener>().onClick += OnRemoveClicked;
        challengeButton.GetComponent<UIEventListener>().onClick += OnChallengeButtonClicked;
        inviteButton.GetComponent<UIEventListener>().onClick += OnInviteButtonClicked;
    }
    
    void OnRemoveClicked(GameObject go)
    {
    	// The server is told first. Then the local friend list is updated, and the
    	// play-with-friends popup, if it exists, is rebuilt from that data.
    	ConnectionManager.Send(new FriendDeleteCmdOut(friendData.userId));
    	DataManager.instance.removeFriend(friendData.userId);
    	
    	if(DisplayManager.instance.playWithFriendsPopup != null)
    	{
    		DisplayManager.instance.playWithFriendsPopup.refreshList();
    	}
    }
	
    public virtual void UpdateData(FriendData friendData)
    {
        this.friendData = friendData;
		NGUITools.SetActive(inviteButton.gameObject, false);
		NGUITools.SetActive(challengeButton.gameObject, false);
		NGUITools.SetActive(challengedButton.gameObject, false);
		NGUITools.SetActive(playingText.gameObject, false);
		NGUITools.SetActive(offlineText.gameObject, false);
		
		if(friendData.isFacebookFriend)
        {
			NGUITools.SetActive(removeButton.gameObject, false);
        }
        else
        {
			NGUITools.SetActive(removeButton.gameObject, true);
        }
	
		if(friendData.online)
		{
			if(friendData.isAvailForChallenge)
			{
				NGUITools.SetActive(challengeButton.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(playingText.gameObject, true);
			}
		}
		else
		{
			if(!friendData.isInstalled)
			{
				NGUITools.SetActive(inviteButton.gameObject, true);
			}
			else
			{
				NGUITools.SetActive(offlineText.gameObject, true);
			}
		}
    }
    
    public void OnInviteButtonClicked(GameObject go)
    {
    	NGUITools.SetActive(inviteButton.gameObject, false);
		FacebookUtils.CallAppRequestAsDirectRequest(friendData.userId);
    }
    
    public void OnChallengeButtonClicked(GameObject go)
    {
		// Swapping to the challenged button hides the challenge button, so it cannot be pressed
		// again until UpdateData runs.
		NGUITools.SetActive(challengeButton.gameObject, false);
		NGUITools.SetActive(challengedButton.gameObject, true);
		ConnectionManager.Send(new ChallengeRequestCmdOut(friendData.userId));
    }
}
