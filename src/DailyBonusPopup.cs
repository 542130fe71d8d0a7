/*
 * Shows the daily bonus money and chips and offers closing or sharing to Facebook; init must run
 * before OnClickedShare, which reads the stored bonus.
 */
using UnityEngine;

	public class DailyBonusPopup : Popup
	{

	    public UILabel MoneyText;
	    public UILabel ChipText;
        private DailyBonusData dailyBonus;

	    public DailyBonusPopup()
	    {
	    }

        public void init(DailyBonusData dailyBonus)
        {
            this.dailyBonus = dailyBonus;
            // Each localized template gets the amount as its only format argument, so a money
            // value of 500 fills {0} with "500".
            MoneyText.text = string.Format(Localization.Get("DailyBonusPopup.Money"), dailyBonus.money.ToString());
            ChipText.text = string.Format(Localization.Get("DailyBonusPopup.Chip"), dailyBonus.chips.ToString());
            // Guests get the child named FacebookButton deactivated, so they cannot share.
            if (DataManager.instance.isGuest)
                NGUITools.SetActive(transform.FindChild("FacebookButton").gameObject, false);
        }

        public void OnCloseClicked()
        {
            DisplayManager.instance.HideDailyBonusPopup();
        }

        public void OnClickedShare()
        {
            // The popup is hidden before the timeline post is sent.
            DisplayManager.instance.HideDailyBonusPopup();
            FacebookUtils.SendTimelinePost(dailyBonus.chips, dailyBonus.money);
        }

        public override void OnMobileBackClicked()
        {
            OnCloseClicked();
        }
	}
