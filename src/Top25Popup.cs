/*
 * Leaderboard popup for the daily, weekly or friends top-25 list. refreshItems puts the first
 * three entries into the podium profiles found in Awake and builds a grid row for every later
 * entry; OnEnable anchors the background and back button to the UI root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Top25Popup : Popup
{
    public UIGrid itemsGrid;
    private List<FooterItemData> currentList;
    /// <summary>
    /// Podium widgets, found by child name in Awake.
    /// </summary>
    private PlayerProfile firstPlayer;
    private PlayerProfile secondPlayer;
    private PlayerProfile thirdPlayer;

    private void Awake()
    {
        base.Awake();
        firstPlayer = transform.FindChild("PlayerProfile1").GetComponent<PlayerProfile>();
        secondPlayer = transform.FindChild("PlayerProfile2").GetComponent<PlayerProfile>();
        thirdPlayer = transform.FindChild("PlayerProfile3").GetComponent<PlayerProfile>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetBackgroundAnchorAsRoot("Background");
        SetBackButtonAnchorAsRoot("BackButton");
    }

    public void refreshItems(int listType)
    {
        // Any type other than daily or weekly shows the friends list.
        if (listType == Top25Panel.TYPE_DAILY)
            currentList = DataManager.instance.top25Daily;
        else if (listType == Top25Panel.TYPE_WEEKLY)
            currentList = DataManager.instance.top25Weekly;
        else
            currentList = DataManager.instance.top25Friends;

        // Short lists leave unused podium slots with what they showed last; a two-entry list keeps
        // the previous third player.
        if (currentList.Count > 0)
            firstPlayer.UpdateUserData(getUserData(currentList[0]));
        if (currentList.Count > 1)
            secondPlayer.UpdateUserData(getUserData(currentList[1]));
        if (currentList.Count > 2)
            thirdPlayer.UpdateUserData(getUserData(currentList[2]));

        // Old rows are removed before new ones are added; NGUITools.Destroy detaching each child
        // lets childCount fall.
        while (itemsGrid.gameObject.transform.childCount > 0)
            NGUITools.Destroy(itemsGrid.gameObject.transform.GetChild(0).gameObject);

        Top25ItemM item;
        FooterItemData footerItemData;
        // Rows start at index 3, so a list of 25 gives 22 rows, and with 3 or fewer entries the
        // grid stays empty.
        for (int i = 3; i < currentList.Count; i++)
        {
            footerItemData = currentList[i];
            item = NGUITools.AddChild(itemsGrid.gameObject, DisplayManager.GetPrefab("ngui/components/Top25ItemM", false)).GetComponent<Top25ItemM>();
            item.UpdateData(footerItemData);
        }

        itemsGrid.Reposition();
    }
    
    public static UserData getUserData(FooterItemData footerItemData)
    {
        return new UserData()
        {
            userId = footerItemData.userId,
            userName = footerItemData.userName,
            level = footerItemData.level,
            exp = (long)(UnityEngine.Random.value * 100),
            chips = footerItemData.chips
        };
    }

    public void OnCloseClicked()
    {
        DisplayManager.instance.HideTop25Popup();
    }

    public override void OnMobileBackClicked()
    {
        OnCloseClicked();
    }
}
