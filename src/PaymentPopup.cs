/*
 * Popup confirming a purchase. init shows the money or chip icon and a localized message with the
 * value formatted in, then plays the purchase sound. Closing, including the mobile back button,
 * goes through DisplayManager.
 */
using UnityEngine;

public class PaymentPopup : Popup
{
	public UISprite moneyIcon;
	public UISprite chipIcon;
	public UILabel infoText;
	
	public static string TYPE_MONEY = "money";
	public static string TYPE_CHIP  = "chip";
	
	public void init(string value, string type)
	{
		NGUITools.SetActive(moneyIcon.gameObject, true);
		
		if(type == TYPE_MONEY)
		{
			NGUITools.SetActive(moneyIcon.gameObject, true);
			NGUITools.SetActive(chipIcon.gameObject, false);
			infoText.text = string.Format(Localization.Get("PaymentPopup.InfoMoney"), value);
		}
		else
		{
			NGUITools.SetActive(moneyIcon.gameObject, false);
			NGUITools.SetActive(chipIcon.gameObject, true);
			infoText.text = string.Format(Localization.Get("PaymentPopup.InfoChip"), value);
		}
		
		SoundManager.instance.playpurchaseSuccessful();
	}
	
	public void OnCloseClicked()
	{
		DisplayManager.instance.HidePaymentPopup();
	}
	
	public override void OnMobileBackClicked()
	{
		OnCloseClicked();
	}
}
