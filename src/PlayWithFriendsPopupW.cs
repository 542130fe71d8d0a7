using UnityEngine;

/// <summary>
/// Friends popup variant that adds nothing to the base behavior.
/// </summary>
public class PlayWithFriendsPopupW : PlayWithFriendsPopup
{
}
