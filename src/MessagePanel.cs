/*
 * Shows a message and has DisplayManager hide the panel three seconds after the most recent call.
 */
using UnityEngine;

public class MessagePanel : Popup
{
	public UILabel messageText;
	
	public void showMessage(string message)
	{
		messageText.text =  message;
		
		CancelInvoke("OnTimerEnd");
		Invoke("OnTimerEnd", 3);
	}
	
	private void OnTimerEnd()
	{
		DisplayManager.instance.HideMessagePanel();
	}

}
