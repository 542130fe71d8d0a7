/*
 * Shop entry for a chip package, labelled from the store item looked up by its store_id. The label
 * shows the title text before the first '(' (the whole title if there is none) and the localized
 * price. A click hands the ChipData to the payment manager.
 */
using System;

public class ShopChipItem : MonoBase
{
	private void Awake()
	{
		base.Awake();
	}

	public void UpdateData(ChipData chipData)
	{
		this.chipData = chipData;
		PurchasableItem purchasableItemById = Unibiller.GetPurchasableItemById(chipData.store_id);
		this.chipText = base.transform.FindChild("chip").GetComponent<UILabel>();
		this.priceText = base.transform.FindChild("price").GetComponent<UILabel>();
		this.chipText.text = purchasableItemById.localizedTitle.Split(new char[]
		{
			'('
		})[0];
		this.priceText.text = purchasableItemById.localizedPriceString;
	}

	private void OnClick()
	{
		PaymentManager.instance.BuyItem(this.chipData);
	}

	private UILabel chipText;

	private UILabel priceText;

	private ChipData chipData;
}
