/// <summary>
/// Mobile shop popup that anchors its background and back button on enable.
/// </summary>
public class ShopPopupM : ShopPopup
{
	protected override void OnEnable()
	{
		base.OnEnable();
		this.SetBackgroundAnchorAsRoot("Background");
		this.SetBackButtonAnchorAsRoot("BackButton");
	}
}
