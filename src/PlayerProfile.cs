/*
 * Player card showing name, chips, level, experience and a turn countdown bar, with a
 * ProfilePicture child created on Awake. UpdateUserData fills the labels and loads the picture
 * half a second later. startTimer runs the countdown with an iTween value tween; stopTimer, also
 * called on disable, cancels the tween and hides the bar. Clicking the card requests that user's
 * info from the server.
 */
using UnityEngine;

public class PlayerProfile : MonoBase
{
	[HideInInspector]
	public ProfilePicture profilePicture = null;
	public string userId = string.Empty;
	public bool IsInGame = true;
	public UILabel nameText;
	public UILabel chipText;
	public UILabel levelText;
	public UISlider expSlider;
	public UISprite TurnSlider;
	public UserData userData;
	
	protected override void Awake()
	{
		base.Awake();
		createProfilePicture();
	}
	
	protected void OnEnable()
	{
		base.OnEnable();
	}

	private void createProfilePicture()
	{
	    GameObject profilePictureClone = NGUITools.AddChild(gameObject, DisplayManager.GetPrefab("ngui/components/ProfilePicture"));
	    profilePicture = profilePictureClone.GetComponent<ProfilePicture>();
	    // Fixed offset, and one depth above this widget so the picture draws over it.
	    profilePicture.gameObject.transform.localPosition = new Vector3(-176, 2, 0);
	    profilePicture.GetComponent<UIWidget>().depth = GetComponent<UIWidget>().depth + 1;
	}
	
	public void UpdateUserData(UserData userData)
	{
    	this.userData = userData;
    	this.userId = userData.userId;
    	
    	// User ids "0" and "2" show the raw name; every other id is passed through
    	// StringUtil.GetNameString.
    	if(userId != "0" && userId != "2")
    	{
			this.nameText.text = StringUtil.GetNameString(userData.userName);
    	}
    	else
    	{
			this.nameText.text = userData.userName;
    	}
		
		RefreshChips();
		
		RefreshLevel();
		
		Invoke("fillPictureTimerEnd", 0.5f);
	}
	
    private void fillPictureTimerEnd()
    {
    	if(profilePicture != null)
    	{
        	profilePicture.CallImage(userData.userId);
    	}
    }
	
	public void RefreshChips()
	{
		if(chipText == null)
		{
			return;
		}
		
		// Zero or negative chips hide the label instead of showing a value.
		if(userData.chips <= 0)
		{
			 NGUITools.SetActive(chipText.gameObject, false); 
		}
		else
		{
			NGUITools.SetActive(chipText.gameObject, true); 
			chipText.text = "$" + StringUtil.GetChipString(userData.chips);
		}
	}
	
	public void RefreshLevel()
	{
		levelText.text = userData.level.ToString();
		// exp is read as a percentage: exp 45 gives a slider value of 0.45.
		expSlider.value = userData.exp / 100.0f;
	}
	
    public void startTimer(float seconds = 30)
    {
    	// Stops any earlier tween and clears its state before the bar is shown again.
    	stopTimer();
    	
        TurnSlider.gameObject.SetActive(true);
        // The bar starts at the share of a 30-second turn: 15 seconds starts half full and empties
        // over 15 seconds.
        TurnSlider.fillAmount = seconds / 30;
        iTween.ValueTo(TurnSlider.gameObject, iTween.Hash("from", TurnSlider.fillAmount, "to", 0f, "time", seconds, 
                    "onupdatetarget", gameObject, "onupdate", "onTweenUpdateFillAmount"));
    }

    private void onTweenUpdateFillAmount(float fillAmount)
    {
        TurnSlider.fillAmount = fillAmount;
    }


    private void resetTimer()
    {
        TurnSlider.fillAmount = 0;
        TurnSlider.gameObject.SetActive(false);
    }
    
    public void stopTimer()
    {
        iTween.Stop(TurnSlider.gameObject);
        resetTimer();
    }

    void OnDisable()
    {
    	stopTimer();
    }

	void OnClick()
	{		
		OnMouseDown();
		
		SoundManager.instance.playbuttonClick();
		
		ConnectionManager.Send(new UserInfoCmdOut(userData.userId));
	}
}
