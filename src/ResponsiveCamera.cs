/*
 * Switches the UI camera and the main camera between two fixed sets of orthographic size and
 * position, depending on Screen.fullScreen. The UI camera is looked up once, by path, in the
 * static constructor. Positions go through a Vector3 set extension that is given float.MaxValue
 * for some axes and fixed numbers for the rest.
 */
using UnityEngine;

public class ResponsiveCamera
{
	public static Camera uiCamera;
	
	static ResponsiveCamera()
	{
		uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
	}
	
	public static void setCamerasForFullScreen()
	{
		// Windowed mode uses orthographic sizes 1 and 15.6; fullscreen uses 0.8 and 12.25.
		if(!Screen.fullScreen)
		{
			webSettings();
		}
		else
		{
			fullScreenSettings();
		}
	}
	
	public static void webSettings()
	{
		uiCamera.orthographicSize = 1;
		uiCamera.transform.localPosition = uiCamera.transform.localPosition.set(0, float.MaxValue, float.MaxValue);
		Camera.main.orthographicSize = 15.6f;
		Camera.main.transform.localPosition = Camera.main.transform.localPosition.set(float.MaxValue, float.MaxValue, -3.6f);
	}
	
	public static void fullScreenSettings()
	{
        uiCamera.orthographicSize = 0.8f; 
        uiCamera.transform.localPosition = uiCamera.transform.localPosition.set(100, float.MaxValue, float.MaxValue);
        Camera.main.orthographicSize = 12.25f;
        Camera.main.transform.localPosition = Camera.main.transform.localPosition.set(float.MaxValue, float.MaxValue, 0);
	}
}
