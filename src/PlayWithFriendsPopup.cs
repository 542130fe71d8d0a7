/*
 * Lists the local user's friends in a grid, rebuilding the items from DataManager's friend list
 * each time the popup is enabled. UpdateFriendItem then refreshes one row in place, so it relies
 * on refreshList having run at least once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayWithFriendsPopup : Popup
{
    public UIGrid friendGrid;
    private List<FriendItem> friendItems;

    private void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        refreshList();
    }

    public void OnCloseClicked()
    {
        DisplayManager.instance.HidePlayWithFriendsPopup();
    }

    public void refreshList()
    {
        // A fresh list replaces the old one, whose items are destroyed just below.
        friendItems = new List<FriendItem>();

        // The loop ends because NGUITools.Destroy detaches each child from its parent at play
        // time, so childCount drops on every pass.
        while (friendGrid.gameObject.transform.childCount > 0)
            NGUITools.Destroy(friendGrid.gameObject.transform.GetChild(0).gameObject);
        
        FriendItem item;
        foreach (FriendData data in DataManager.instance.friends)
        {            
            item = NGUITools.AddChild(friendGrid.gameObject, DisplayManager.GetPrefab("ngui/components/FriendItem", true)).GetComponent<FriendItem>();
            item.UpdateData(data);            
            friendItems.Add(item);            
        }

        // Reposition lays out the new children in grid order.
        friendGrid.Reposition();
    }

    public void UpdateFriendItem(FriendData friendData)
    {
        // Only the first item with a matching userId is updated; an unknown id changes nothing.
        foreach (FriendItem item in friendItems)
            if (item.friendData.userId == friendData.userId)
            {
                item.UpdateData(friendData);
                break;
            }
    }

    public override void OnMobileBackClicked()
    {
        OnCloseClicked();
    }
}
