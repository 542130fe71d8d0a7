/// <summary>
/// Shop row for one cue. UpdateData hides all state controls and then shows exactly one of them: an
/// in-use label for the selected cue, a use button for a purchased or DEFAULT cue, or otherwise a
/// buy button. It also shows the coin or money icon to match the price type. The use and buy clicks
/// hide their own button and send the change-cue or buy-cue command.
/// </summary>
public class ShopCueItem : MonoBase
{
	public void UpdateData(CueData cueData)
	{
		this.cueData = cueData;
		this.cueSprite.spriteName = cueData.cueId;
		NGUITools.SetActive(this.useButton.gameObject, false);
		NGUITools.SetActive(this.buyButton.gameObject, false);
		NGUITools.SetActive(this.useText.gameObject, false);
		NGUITools.SetActive(this.coinIcon.gameObject, false);
		NGUITools.SetActive(this.moneyIcon.gameObject, false);
		if (DataManager.instance.selectedCue.cueId == cueData.cueId)
		{
			NGUITools.SetActive(this.useText.gameObject, true);
		}
		else if (cueData.isPurchased || cueData.cueId == "DEFAULT")
		{
			NGUITools.SetActive(this.useButton.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.buyButton.gameObject, true);
		}
		// Any other price type leaves both icons hidden.
		if (cueData.priceType == "TYPE_COIN")
		{
			NGUITools.SetActive(this.coinIcon.gameObject, true);
		}
		else if (cueData.priceType == "TYPE_MONEY")
		{
			NGUITools.SetActive(this.moneyIcon.gameObject, true);
		}
		this.nameText.text = Localization.Get("Cues." + cueData.cueId);
		this.priceText.text = cueData.price.ToString();
	}

	public void OnUseButtonClicked()
	{
		NGUITools.SetActive(this.useButton.gameObject, false);
		ConnectionManager.Send(new ChangeCueCmd(this.cueData.cueId), false, false);
	}

	public void OnBuyButtonClicked()
	{
		NGUITools.SetActive(this.buyButton.gameObject, false);
		ConnectionManager.Send(new BuyCueCmd(this.cueData.cueId), false, false);
	}

	private CueData cueData;

	public UISprite cueSprite;

	public UILabel nameText;

	public UILabel priceText;

	public UISprite coinIcon;

	public UISprite moneyIcon;

	public UIButton useButton;

	public UIButton buyButton;

	public UILabel useText;
}
