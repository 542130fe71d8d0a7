/*
 * Base for all popups: a back-key hook that does nothing unless overridden, and helpers that
 * anchor named children to the UI root.
 */
using UnityEngine;

public class Popup : MonoBase
{

    public virtual void OnMobileBackClicked()
    {

    }

    public void SetBackgroundAnchorAsRoot(string bgName)
    {
        UIWidget background = transform.FindChild(bgName).GetComponent<UIWidget>();
        background.SetAnchor (DisplayManager.instance.uIRoot.transform);
    }

    public void SetBackButtonAnchorAsRoot(string buttonName)
    {
        UIWidget backButton = transform.FindChild(buttonName).GetComponent<UIWidget>();
        backButton.SetAnchor (DisplayManager.instance.uIRoot.transform);
        // Each Set takes a relative position on the root and a pixel offset: left 56 and right 190
        // from the root's left edge, top 48 and bottom 182 below its top edge, giving a 134 by 134
        // box near the top-left corner.
        backButton.leftAnchor.Set(0f, 56f);
        backButton.rightAnchor.Set(0f, 190f);
        backButton.topAnchor.Set(1f, -48f);
        backButton.bottomAnchor.Set(1f, -182f);
    }
}
