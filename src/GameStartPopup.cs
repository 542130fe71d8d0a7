/*
 * Pre-game popup showing the local player and the opponent with their stats and the prize at
 * stake. SetCloseTimer starts a countdown: it hides the close button, ticks once per second to
 * update the digit panel, and hides the popup once the full time has passed. Closing by hand also
 * sends QuickPlayRemoveCmdOut.
 */
using UnityEngine;

	public class GameStartPopup : Popup
    {
        public PlayerProfile playerProfile1;
        public PlayerProfile playerProfile2;
        public StatisticPanel statisticPanel1;
        public StatisticPanel statisticPanel2;
        public UILabel prizeText;
        public GameObject timerPanel;
        public UIPanel prizePanel;
        /// <summary>
        /// Seconds left in the countdown; only onTimerTick decreases it.
        /// </summary>
        private int timerCount;
	
	    // Update is called once per frame
	    void Update ()
	    {
            base.Update();
        }


        public void onCloseClicked()
        {
            ConnectionManager.Send(new QuickPlayRemoveCmdOut());
            DisplayManager.instance.HideGameStartPopup();
        }

        public void init(UserData[] users)
        {          
            // Every user other than the local one lands in the second slot, so with more than two
            // users the last of them is shown.
            foreach (UserData user in users)
            {
                if (user.userId == DataManager.instance.myUserData.userId)
                {
                    playerProfile1.UpdateUserData(user);
                    statisticPanel1.UpdateData(user.stats);
                }
                else
                {
                    playerProfile2.UpdateUserData(user);
                    statisticPanel2.UpdateData(user.stats);
                }
            }
            // The prize is twice the current room's bet, so a bet of 250 is shown as 500 through
            // GetChipString.
            prizeText.text = StringUtil.GetChipString(DisplayManager.instance.lobby.currentRoomData.bet * 2);
        }

        public void SetCloseTimer(int timerCount)
        {
            this.timerCount = timerCount;
            SetTimerPanel(timerCount);
            // Two separate timers run: onTimerEnd after the whole count, and a tick chain that
            // reschedules itself. With 3, ticks at 1 and 2 seconds show Number2 and Number1, and
            // at 3 seconds the tick hides the panel while onTimerEnd hides the popup.
            Invoke("onTimerEnd", timerCount);
            Invoke("onTimerTick", 1);
            NGUITools.SetActive(transform.FindChild("CloseButton").gameObject, false);
        }

        public void onTimerTick()
        {
            timerCount--;
            // Rescheduling stops once the count reaches 0.
            if (timerCount != 0)
            {
                SetTimerPanel(timerCount);
                Invoke("onTimerTick", 1);
            }
            else
            {
                SetTimerPanel(0);
            }
        }

        public void onTimerEnd()
        {
            DisplayManager.instance.HideGameStartPopup();
        }

        private void SetTimerPanel(int count)
        {
            // Only counts 1 to 3 have digit children; a larger start keeps the panel hidden until
            // the countdown reaches 3.
            if (count > 0 && count < 4)
            {
                NGUITools.SetActive(timerPanel, true);
                NGUITools.SetActive(timerPanel.transform.FindChild("Number1").gameObject, false);
                NGUITools.SetActive(timerPanel.transform.FindChild("Number2").gameObject, false);
                NGUITools.SetActive(timerPanel.transform.FindChild("Number3").gameObject, false);
                NGUITools.SetActive(timerPanel.transform.FindChild("Number" + count).gameObject, true);
            }
            else
                NGUITools.SetActive(timerPanel, false);
        }

        public override void OnMobileBackClicked()
        {
            // During the countdown the close button is gone, and the back key does not close either.
            if (transform.FindChild("CloseButton").gameObject.activeSelf)
                onCloseClicked();
        }
	}
