/*
 * Shows a one-time tutorial popup whose step objects advance on a two-second timer or a mouse
 * press, and which hides itself on mouse release.
 */
using UnityEngine;

public class TutorialScript : Popup
{
	public static bool tutorialShowed = false;
	private Camera uicamera;
	private int currentStepIndex = 0;
	public GameObject[] steps = new GameObject[3];
	
	protected override void  Awake(){
		base.Awake();
		uicamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
	}
	
	protected override void  OnEnable(){
		base.OnEnable ();
		// The index stays nonzero after the first run, so enabling the popup again closes it at
		// once.
		if (currentStepIndex == 0)
		{
			tutorialShowed = true;
			steps[0].SetActive(true);
			Invoke("onInvokeTick", 2f);
		}else{
			Close();
		}
	}
	
	protected override void Update(){
		base.Update();
		checkMouseInteraction(uicamera);
	}
	
	private void  onInvokeTick(){
		currentStepIndex = 1;
		NextStep();
	}
	
	public void NextStep(){
		// With three steps, the index 3 set on mouse up closes the popup instead of reading past
		// the array.
		if (currentStepIndex == steps.Length){
			Close ();
			return;
		}
		steps[currentStepIndex-1].SetActive(false);
		steps[currentStepIndex].SetActive(true);
	}
	
	public void Close(){
		gameObject.SetActive(false);
	}
	
	//при нажатии над инфо зоной пропускаем шаг
	protected override void OnMouseDown(){
		base.OnMouseDown();
		// Stops the pending timer so it cannot later reset the index to 1.
		CancelInvoke("onInvokeTick");
		steps[0].SetActive(false);
		currentStepIndex = 2;
		NextStep();
	}
	
	protected override void OnMouseUp(){
		base.OnMouseUp();
		currentStepIndex = 3;
		NextStep();
	}
}
