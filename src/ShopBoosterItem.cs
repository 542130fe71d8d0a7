/// <summary>
/// Shop row for one booster type that offers two purchase packets. UpdateData first hides every
/// control. If the player has none of the booster (null data or a count of zero), it shows both buy
/// buttons with the packet prices and counts; otherwise it shows a remaining-count label. Each buy
/// click first runs checkPrice, which opens the money or coin tab instead of sending when the
/// balance is too low.
/// </summary>
public class ShopBoosterItem : MonoBase
{
	public void UpdateData(BoosterData boosterData, BoosterPacketData packet1, BoosterPacketData packet2)
	{
		this.boosterData = boosterData;
		this.packet1 = packet1;
		this.packet2 = packet2;
		NGUITools.SetActive(this.useButton.gameObject, false);
		NGUITools.SetActive(this.infoText.gameObject, false);
		NGUITools.SetActive(this.button1.gameObject, false);
		NGUITools.SetActive(this.button2.gameObject, false);
		if (boosterData == null || boosterData.count == 0)
		{
			NGUITools.SetActive(this.button1.gameObject, true);
			NGUITools.SetActive(this.button2.gameObject, true);
			this.button1PriceText.text = packet1.price.ToString();
			this.button1InfoText.text = string.Format(Localization.Get("ShopPopup.BoosterBuy"), packet1.count);
			this.button2PriceText.text = packet2.price.ToString();
			this.button2InfoText.text = string.Format(Localization.Get("ShopPopup.BoosterBuy"), packet2.count);
			// The title uses packet1's booster id because boosterData may be null in this branch.
			this.titleText.text = Localization.Get("Boosters." + packet1.boosterId);
		}
		else
		{
			NGUITools.SetActive(this.infoText.gameObject, true);
			this.infoText.text = string.Format(Localization.Get("ShopPopup.BoosterRemaining"), boosterData.count);
			this.titleText.text = Localization.Get("Boosters." + boosterData.boosterId);
		}
	}

	public void OnBuyButton1Clicked()
	{
		if (this.checkPrice(this.packet1))
		{
			ConnectionManager.Send(new BuyBoosterCmdOut(this.packet1.packetId), false, false);
			// The button stays hidden, and so can't be clicked again, until UpdateData runs.
			NGUITools.SetActive(this.button1.gameObject, false);
		}
	}

	public void OnBuyButton2Clicked()
	{
		if (this.checkPrice(this.packet2))
		{
			ConnectionManager.Send(new BuyBoosterCmdOut(this.packet2.packetId), false, false);
			NGUITools.SetActive(this.button2.gameObject, false);
		}
	}

	public void OnUseButtonClicked()
	{
		ConnectionManager.Send(new UseBoosterCmdOut(this.boosterData.boosterId), false, false);
		NGUITools.SetActive(this.useButton.gameObject, false);
	}

	private bool checkPrice(BoosterPacketData packet)
	{
		// A price equal to the balance passes; a price of 100 with 100 money is allowed.
		if (packet.priceType == "TYPE_MONEY" && packet.price > DataManager.instance.myUserData.money)
		{
			DisplayManager.instance.shopPopup.changeTab(ShopPopup.TYPE_MONEY);
			return false;
		}
		// Any price type other than TYPE_MONEY and TYPE_COIN passes without a check.
		if (packet.priceType == "TYPE_COIN" && packet.price > (long)DataManager.instance.myUserData.chips)
		{
			DisplayManager.instance.shopPopup.changeTab(ShopPopup.TYPE_COIN);
			return false;
		}
		return true;
	}

	private BoosterPacketData packet1;

	private BoosterPacketData packet2;

	private BoosterData boosterData;

	public UILabel button1PriceText;

	public UILabel button1InfoText;

	public UILabel button2PriceText;

	public UILabel button2InfoText;

	public UILabel infoText;

	public UILabel titleText;

	public UIButton useButton;

	public UIButton button1;

	public UIButton button2;
}
