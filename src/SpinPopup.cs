/// <summary>
/// Hides the spin popup after the base mouse-up handling; mobile back does the same.
/// </summary>
public class SpinPopup : SpinInteraction
{
	protected override void OnMouseUp()
	{
		base.OnMouseUp();
		DisplayManager.instance.HideSpinPopup();
	}

	public override void OnMobileBackClicked()
	{
		this.OnMouseUp();
	}
}
