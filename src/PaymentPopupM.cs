/*
 * Payment popup variant that anchors its Background child through SetBackgroundAnchorAsRoot each
 * time it is enabled.
 */
using UnityEngine;

public class PaymentPopupM : PaymentPopup
{
	protected override void OnEnable()
    {
        base.OnEnable();
        SetBackgroundAnchorAsRoot("Background");
	}
}
