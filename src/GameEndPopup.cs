/*
 * Fills the end-of-game screen from a GameEndCmdIn: the local player in the first slot when
 * present, the opponent in the second, the winner's panel and title, and the prize. After init,
 * userPlayAgain and userLeftTable react to other players by showing chat balloons and hiding the
 * play-again button, while OnPlayAgainClicked and OnReturnClicked send table commands. init calls
 * reset first, so a reused popup starts with winner panels and play-again hidden.
 */
using System.Collections;
using UnityEngine;

	public class GameEndPopup : Popup
	{
        public PlayerProfile playerProfile1;
        public PlayerProfile playerProfile2;
        public StatisticPanel statisticPanel1;
        public StatisticPanel statisticPanel2;
        public GameObject winnerPanel1;
        public GameObject winnerPanel2;
        public UILabel prizeText;
        public GameObject playAgainButton;
        public ChatBaloon chatBaloon;
        /// <summary>
        /// Maps each shown profile widget by its userId; entries are overwritten on each init and
        /// never removed here.
        /// </summary>
        private Hashtable playerProfiles = new Hashtable();

        public GameEndPopup()
        {
        }

        public void init(GameEndCmdIn cmd)
        {
            reset();
            int myIndex = -1;
            // Array.Clone gives a shallow copy, so the PlayerData objects are shared with the
            // command.
            PlayerData[] players = cmd.players.Clone() as PlayerData[];
            for (int i = 0; i < players.Length; i++)
            {
                PlayerData playerData = players[i];
                if (playerData.userId == DataManager.instance.myUserData.userId)
                {
                    playerProfile1.UpdateUserData(playerData);
                    statisticPanel1.UpdateData(playerData.stats);
                    myIndex = i;
                    break;
                }
            }
            if (myIndex > -1)
            {
                // Two players are assumed: index 0 gives opponent 1, and index 1 gives opponent 0.
                int otherIndex = (myIndex + 1) % 2;
                playerProfile2.UpdateUserData(players[otherIndex]);
                statisticPanel2.UpdateData(players[otherIndex].stats);
                // Play again is offered only while the opponent's table profile still reports
                // being in game; otherwise it stays hidden from reset.
                if (DisplayManager.instance.tableUI.getProfile(players[otherIndex].userId).IsInGame)
                {
                    NGUITools.SetActive(playAgainButton.gameObject, true);
                }
            }
            else
            {
                // When the local user is not among the players, the first two are shown in command
                // order and play again stays hidden.
                playerProfile1.UpdateUserData(players[0]);
                statisticPanel1.UpdateData(players[0].stats);
                playerProfile2.UpdateUserData(players[1]);
                statisticPanel2.UpdateData(players[1].stats);
            }
            playerProfiles[playerProfile1.userId] = playerProfile1;
            playerProfiles[playerProfile2.userId] = playerProfile2;
            // Any winnerUid not equal to the first profile's id, even one matching neither
            // profile, marks the second profile as winner.
            if (cmd.winnerUid == playerProfile1.userId)
            {
                NGUITools.SetActive(winnerPanel1.gameObject, true);
                transform.FindChild("TitleText").gameObject.GetComponent<UILabel>().text = string.Format(Localization.Get("GameEndPopup.Title"), playerProfile1.userData.userName);
            }
            else
            {
                NGUITools.SetActive(winnerPanel2.gameObject, true);
                transform.FindChild("TitleText").gameObject.GetComponent<UILabel>().text = string.Format(Localization.Get("GameEndPopup.Title"), playerProfile2.userData.userName);
            }
            prizeText.text = StringUtil.GetChipString(cmd.prize);
        }

        public void onCloseClicked()
        {
            DisplayManager.instance.HideGameEndPopup();
        }

        public void OnPlayAgainClicked()
        {
            // The button is hidden at once, so one click sends one request.
            NGUITools.SetActive(playAgainButton.gameObject, false);
            ConnectionManager.Send(new PlayAgainCommandOut(Game.game.tableInfo.tableId));
        }

        public void OnReturnClicked()
        {
            ConnectionManager.Send(new LeaveTableCommandOut());
        }

        public void userPlayAgain(PlayAgainCommandIn cmd)
        {
            // The balloon is shown for any user; the button is hidden only when the local user is
            // the one asking to play again.
            chatBaloon.showMessage(cmd.uid, StringConstants.PLAY_AGAIN);
            if (cmd.uid == DataManager.instance.myUserData.userId)
            {
                NGUITools.SetActive(playAgainButton.gameObject, false);
            }
        }

        public void userLeftTable(string userId)
        {
            // Any departure hides play again, whoever left.
            NGUITools.SetActive(playAgainButton.gameObject, false);
            chatBaloon.showMessage(userId, StringConstants.DONT_PLAY_AGAIN);
        }

        public void reset()
        {
            NGUITools.SetActive(winnerPanel1.gameObject, false);
            NGUITools.SetActive(winnerPanel2.gameObject, false);
            NGUITools.SetActive(playAgainButton.gameObject, false);
        }

        public override void OnMobileBackClicked()
        {
            onCloseClicked();
        }
    }
