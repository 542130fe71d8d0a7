/*
 * Shows a user's profile, chips, money and statistics, with buttons that depend on who the user
 * is. For the local user it shows the money and chip panels, whose buttons close this popup and
 * open the shop on the matching tab; for others it offers adding or removing a friend, which sends
 * a command and closes.
 */
using UnityEngine;

	public class ProfilePopup : Popup
	{
        public UILabel chipText;
        public UILabel moneyText;
        public PlayerProfile playerProfile;
        public UIButton addFriendButton;
        public UIButton removeFriendButton;
        public UIPanel moneyPanel;
        public UIPanel chipPanel;
        public StatisticPanel statisticPanel;
        private UserData userData;

		public ProfilePopup()
		{
            
		}

        public void UpdateData(UserData userData)
        {
            this.userData = userData;
            playerProfile.UpdateUserData(userData);
            // Chips get a leading "$" in front of the chip formatting.
            chipText.text = "$" + StringUtil.GetChipString(userData.chips); 
            moneyText.text = userData.money.ToString();
            statisticPanel.UpdateData(userData.stats);
            // On the local user's own profile both friend buttons are hidden and both shop panels
            // are shown.
            if (userData.userId == DataManager.instance.myUserData.userId)
            {
                NGUITools.SetActive(addFriendButton.gameObject, false);
                NGUITools.SetActive(removeFriendButton.gameObject, false);
                NGUITools.SetActive(moneyPanel.gameObject, true);
                NGUITools.SetActive(chipPanel.gameObject, true);
            }
            else
            {
                // A null result means not a friend and offers Add; friends never get Add, and get
                // Remove only when they are not Facebook friends.
                FriendData friendData = DataManager.instance.getFriend(userData.userId);
                if (friendData != null)
                {
                    NGUITools.SetActive(addFriendButton.gameObject, false);
                    if (friendData.isFacebookFriend)
                        NGUITools.SetActive(removeFriendButton.gameObject, false);
                    else
                        NGUITools.SetActive(removeFriendButton.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(addFriendButton.gameObject, true);
                    NGUITools.SetActive(removeFriendButton.gameObject, false);
                }
                // Other users' money and chip panels are always hidden.
                NGUITools.SetActive(moneyPanel.gameObject, false);
                NGUITools.SetActive(chipPanel.gameObject, false);
            }
        }

        public void OnMoneyButtonClicked()
        {
            DisplayManager.instance.HideProfilePopup();
            DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_MONEY);
        }

        public void OnChipButtonClicked()
        {
            DisplayManager.instance.HideProfilePopup();
            DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_COIN);
        }

        public void onCloseClicked()
        {
            DisplayManager.instance.HideProfilePopup();
        }

        public void OnAddFriendClicked()
        {            
            // The id comes from the playerProfile widget, not from the stored userData.
            ConnectionManager.Send(new FriendRequestCmdOut(playerProfile.userId));
            DisplayManager.instance.HideProfilePopup();
        }

        public void OnRemoveFriendClicked()
        {
            ConnectionManager.Send(new FriendDeleteCmdOut(playerProfile.userId));
            DisplayManager.instance.HideProfilePopup();
        }

        public override void OnMobileBackClicked()
        {
            onCloseClicked();
        }
	}
