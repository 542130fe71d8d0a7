/*
 * Shop entry for a money package, labelled from the store item looked up by store_id: the title
 * text before the first '(' and the localized price. A click passes the MoneyData to the payment
 * manager.
 */
using System;

public class ShopMoneyItem : MonoBase
{
	public void UpdateData(MoneyData moneyData)
	{
		this.moneyData = moneyData;
		PurchasableItem purchasableItemById = Unibiller.GetPurchasableItemById(moneyData.store_id);
		this.moneyText = base.transform.FindChild("money").GetComponent<UILabel>();
		this.priceText = base.transform.FindChild("price").GetComponent<UILabel>();
		this.moneyText.text = purchasableItemById.localizedTitle.Split(new char[]
		{
			'('
		})[0];
		this.priceText.text = purchasableItemById.localizedPriceString;
	}

	private void OnClick()
	{
		PaymentManager.instance.BuyItem(this.moneyData);
	}

	private UILabel moneyText;

	private UILabel priceText;

	private MoneyData moneyData;
}
