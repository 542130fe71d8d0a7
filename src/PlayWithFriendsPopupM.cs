using UnityEngine;

/// <summary>
/// Mobile friends popup that anchors its background and back button to the UI root when enabled.
/// </summary>
public class PlayWithFriendsPopupM : PlayWithFriendsPopup
{
    protected override void OnEnable()
    {
        base.OnEnable();
        SetBackgroundAnchorAsRoot("Background");
        SetBackButtonAnchorAsRoot("BackButton");
    }
}
