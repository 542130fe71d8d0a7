/*
 * Drives a spin picker. While the pointer is held on the popup variant, Update turns the pointer
 * position into a spin vector inside a unit disc and moves the icon to match. Releasing sends the
 * spin to the server and closes the popup. The button variant forwards every spin it is given to
 * the popup, and Power draws a stepped fill.
 */
using UnityEngine;

public class SpinInteraction : Popup{
	private const string WEB = "web"; private const string POPUP = "popup"; private const string BUTTON = "button";
	
	private UISprite spinPoint;
	private UISprite spinBackground;
	private UISprite powerIndicator;
	
	private bool mouseDown = false;
	
	private Vector3 spin = Vector3.zero;
	private float radius;
	
	private string type;
	
	void Awake(){
		spinPoint = transform.FindChild("Icon").GetComponent<UISprite>();
		spinBackground = transform.FindChild("Background").GetComponent<UISprite>();
		if(transform.FindChild("PowerIndicator") != null)
			powerIndicator = transform.FindChild("PowerIndicator").GetComponent<UISprite>();
		// The icon's travel radius is three quarters of half the background width, so a background
		// 200 wide gives 75.
		radius = spinBackground.width * 0.75f/2;
		type = name.Contains("Popup") ? POPUP : BUTTON;
	}
	
	public Vector3 Spin {
		get { return spin; }
		set{
			if(spinPoint!=null){
				value.z = 0;
				spinPoint.transform.localPosition = value * radius;
				spin = value;
				if(type == BUTTON && DisplayManager.instance.spinPopup!=null)
						DisplayManager.instance.spinPopup.Spin = spin;
			}
		}
	}
	
	public float Power {
		get { return powerIndicator.fillAmount; }
		set{ 
			if(value < 0.1f)
				value = 0;
			if(powerIndicator != null) {
				float fillAmount = Table.playingCue.speedBooster ? value : value*0.75f;
				if(fillAmount != 1)
					fillAmount = (int)(fillAmount * 24)/24f - 24f/1152;
				powerIndicator.fillAmount = fillAmount;
			}
		}
	}
	
	void Update () {
		if(mouseDown){
			Vector3 clampedPos = VectorUtil.nguiInputPosition(gameObject); 
			if(Mathf.Abs(clampedPos.magnitude) > radius) clampedPos = clampedPos.normalized * radius;
			Spin = clampedPos/radius;
		}
	}
	
	protected override void OnMouseDown(){
		if(type != BUTTON)
			mouseDown = true;
	}
	
	protected override void OnMouseUp(){
		if(type == BUTTON){
			base.OnMouseUp();
			DisplayManager.instance.HideSpinPopup();
		}
		mouseDown = false;
		ConnectionManager.Send(new SpinSelectCmd(Spin), false, false);
		if(type == POPUP){
			base.OnMouseUp();
			DisplayManager.instance.HideSpinPopup();
			DisplayManager.instance.tableUI.spinInteraction.Spin = spin;
		}
	}
	
	public void reset(){
		Spin = Vector3.zero;
		Power = 0;
	}
}
