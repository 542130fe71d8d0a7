/*
 * Level-up popup whose collect button and back key both just hide it.
 */
using UnityEngine;

	public class LevelUpPopup : Popup
	{
        public void onCollectClicked()
        {
            DisplayManager.instance.HideLevelUpPopup();
        }

        public override void OnMobileBackClicked()
        {
            onCollectClicked();
        }
	}
