/*
 * On-screen debug log. WriteLog prepends each message to a shared static string, and OnGUI draws
 * that string in a 350 by 300 text area at the top-left.
 */
using UnityEngine;

	
public class LogPanel : MonoBehaviour
{
	public UILabel titleText;	
	
	public static string logText = string.Empty;
	
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void OnLoginClicked()
	{
	}
	
	public void OnGetInfoClicked()
	{
		titleText.text = "Button2Clicked";
	}
	
	public static void WriteLog(string message)
	{
		// Prepending keeps the newest message at the top.
		logText =  message + "\n" + logText; 
	}
	
	void OnGUI()
	{
		// Assigning the TextArea result back keeps any text edited in the box.
		logText = GUI.TextArea(new Rect(0, 0, 350, 300), logText);
	}
}
