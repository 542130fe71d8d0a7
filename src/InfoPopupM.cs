using UnityEngine;

	/// <summary>
	/// Mobile info popup that anchors its background to the UI root when enabled.
	/// </summary>
	public class InfoPopupM : InfoPopup
	{
        protected override void OnEnable()
        {
            base.OnEnable();
            SetBackgroundAnchorAsRoot("Background");
        }
	}
