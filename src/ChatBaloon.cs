/*
 * Shows timed chat bubbles for two seats: messages whose sender matches the local user's id go to
 * the first bubble, and all other messages go to the second. Each bubble fades in over half a
 * second and hides three seconds later. When the last visible bubble hides, DisplayManager is
 * asked to hide the chat popup. Outside a GameEndPopup, Start anchors the bubbles to the table's
 * two player profiles.
 */
using UnityEngine;

public class ChatBaloon : Popup
{
	public GameObject baloon1;
	public GameObject baloon2;
	
	public UILabel chatText1;
	public UILabel chatText2;

	protected override void Awake()
	{
		base.Awake();
		NGUITools.SetActive(baloon1, false);
		NGUITools.SetActive(baloon2, false);
	}
	
	protected override void Start()
	{
		base.Start();
		
		// Anchoring runs only when the parent is not a GameEndPopup; under one, the anchors are
		// left as they are.
		if(transform.parent.GetComponent<GameEndPopup>() == null)
		{
			UIWidget widget1 = baloon1.GetComponent<UIWidget>();
			widget1.SetAnchor(DisplayManager.instance.tableUI.transform.FindChild("PlayerProfile1"));
			widget1.leftAnchor.Set(0.5f, -44);
			widget1.rightAnchor.Set(0.5f, 56);
			widget1.topAnchor.Set(0, -130);
			widget1.bottomAnchor.Set(0, -30);
			
			UIWidget widget2 = baloon2.GetComponent<UIWidget>();
			widget2.SetAnchor(DisplayManager.instance.tableUI.transform.FindChild("PlayerProfile2"));
			widget2.leftAnchor.Set(0.5f, -86);
			widget2.rightAnchor.Set(0.5f, 14);
			widget2.topAnchor.Set(0, -130);
			widget2.bottomAnchor.Set(0, -30);
		}
	}
	
	public void showMessage(string userId, string message)
	{
		if(userId == DataManager.instance.myUserData.userId)
		{
			// Cancelling the pending hide restarts the three-second timer, so a new message within
			// three seconds keeps the bubble up three seconds from the newest one.
			CancelInvoke("onTimerEnd1");
			
			chatText1.text = message;
			NGUITools.SetActive(baloon1, true);
			baloon1.GetComponent<UIWidget>().alpha = 0;
			
			TweenAlpha.Begin(baloon1, 0.5f, 1);
			Invoke("onTimerEnd1", 3);
		}
		else
		{
			CancelInvoke("onTimerEnd2");
			
			chatText2.text = message;
			NGUITools.SetActive(baloon2, true);
			baloon2.GetComponent<UIWidget>().alpha = 0;
			
			TweenAlpha.Begin(baloon2, 0.5f, 1);
			Invoke("onTimerEnd2", 3);	
		}
	}
	
	void onTimerEnd1()
	{
		NGUITools.SetActive(baloon1, false);
		
		if(!NGUITools.GetActive(baloon2))
		{
			DisplayManager.instance.HideChatBaloons();	
		}
	}
	
	void onTimerEnd2()
	{
		NGUITools.SetActive(baloon2, false);
		
		if(!NGUITools.GetActive(baloon1))
		{
			DisplayManager.instance.HideChatBaloons();	
		}
	}
}
