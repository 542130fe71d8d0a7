/*
 * Mobile daily bonus popup that anchors its background and back button to the UI root whenever
 * enabled.
 */
using UnityEngine;

	public class DailyBonusPopupM : DailyBonusPopup
	{

        protected override void OnEnable()
        {
            base.OnEnable();
            SetBackgroundAnchorAsRoot("Background");
            SetBackButtonAnchorAsRoot("BackButton");
        }
	}
