/*
 * Shows another player's profile and stats for an incoming friend or game request, or for the
 * answer to one. UpdateData records the user and type and picks the buttons and title; the yes and
 * no handlers then send the matching response command, so UpdateData must run before them. Any
 * type other than the two request types is treated as a response and offers only an OK button that
 * just closes.
 */
using UnityEngine;

	public class FriendRequestPopup : Popup
	{
        /// <summary>
        /// These four values are compared against the popupType given to UpdateData; only the two
        /// request values select the yes/no layout.
        /// </summary>
        public const string TYPE_FRIEND_REQUEST = "fRequest";
        public const string TYPE_FRIEND_RESPONSE = "fResponse";
        public const string TYPE_CHALLENGE_REQUEST = "cRequest";
        public const string TYPE_CHALLENGE_RESPONSE = "cResponse";
        private UserData userData;
        public PlayerProfile playerProfile;
        public StatisticPanel statisticPanel;
        public UIButton okButton;
        public UIButton yesButton;
        public UIButton noButton;
        public UILabel titleText;
        private string popupType;

        public void UpdateData(UserData userData, string popupType, bool result)
        {
            this.userData = userData;
            this.popupType = popupType;
            playerProfile.UpdateUserData(userData);
            statisticPanel.UpdateData(userData.stats);

            // The result argument matters only on the response branch below.
            if (popupType == TYPE_FRIEND_REQUEST || popupType == TYPE_CHALLENGE_REQUEST)
            {
                NGUITools.SetActive(okButton.gameObject, false);
                NGUITools.SetActive(yesButton.gameObject, true);
                NGUITools.SetActive(noButton.gameObject, true);
                if (popupType == TYPE_FRIEND_REQUEST)
                    titleText.text = Localization.Get("FriendRequestPopup.TitleFriend");
                else
                    titleText.text = Localization.Get("FriendRequestPopup.TitleGame");
            }
            else
            {
                NGUITools.SetActive(okButton.gameObject, true);
                NGUITools.SetActive(yesButton.gameObject, false);
                NGUITools.SetActive(noButton.gameObject, false);

                // True shows the ResponseOk title, false the ResponseCancel title.
                if (result)
                    titleText.text = Localization.Get("FriendRequestPopup.ResponseOk");
                else
                    titleText.text = Localization.Get("FriendRequestPopup.ResponseCancel");
            }
        }

        public void onOkClicked()
        {
            DisplayManager.instance.HideFriendRequestPopup();
        }

        public void onYesClicked()
        {
            DisplayManager.instance.HideFriendRequestPopup();
            // Any type other than TYPE_FRIEND_REQUEST, including a challenge request, sends a
            // challenge response, with 1 here for accept and 0 in onNoClicked for reject.
            if (popupType == TYPE_FRIEND_REQUEST)
                ConnectionManager.Send(new FriendRespondCmdOut(userData.userId, true));
            else
                ConnectionManager.Send(new ChallengeResponseCmdOut(1));
        }

        public void onNoClicked()
        {
            if (popupType == TYPE_FRIEND_REQUEST)
                ConnectionManager.Send(new FriendRespondCmdOut(userData.userId, false));
            else
                ConnectionManager.Send(new ChallengeResponseCmdOut(0));
            // Unlike onYesClicked, the response is sent before the popup is hidden.
            DisplayManager.instance.HideFriendRequestPopup();
        }

        public override void OnMobileBackClicked()
        {
            // The back key only closes, so no answer is sent for a pending request.
            onOkClicked();
        }
	}
