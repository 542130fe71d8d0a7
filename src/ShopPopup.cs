/*
 * Runs the four-tab shop popup: coin, booster, cue and money, numbered 1 to 4 by the TYPE_
 * constants. Awake wires the passive tab buttons and fills the chip and money packages once.
 * OnEnable rebuilds the cue list and refreshes the boosters and the balance labels every time the
 * popup opens. changeTab shows the chosen tab's active button and panel and resets every other tab
 * to its passive button.
 */
using UnityEngine;

public class ShopPopup : Popup
{
	protected override void Awake()
	{
		base.Awake();
		for (int i = 0; i < this.tabPassiveButtons.Length; i++)
		{
			// Only the passive buttons get a listener, and each one switches to the tab encoded in
			// its own name.
			this.tabPassiveButtons[i].GetComponent<UIEventListener>().onClick += new UIEventListener.VoidDelegate(this.OnTabPassiveButtonClicked);
		}
		this.refreshChips();
		this.refreshMoneys();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		this.refreshCueList();
		this.refreshBoosters();
		this.SetChipAndMoney();
	}

	public void SetChipAndMoney()
	{
		this.ChipText.text = "$" + StringUtil.GetChipString(DataManager.instance.myUserData.chips);
		this.MoneyText.text = DataManager.instance.myUserData.money.ToString();
	}

	public void refreshChips()
	{
		for (int i = 0; i < DataManager.instance.chipDatas.Length; i++)
		{
			// Fills the items in reverse data order; with 3 chip entries, chipItems[0] gets
			// chipDatas[2]. chipItems needs at least as many slots as chipDatas.
			this.chipItems[i].UpdateData(DataManager.instance.chipDatas[DataManager.instance.chipDatas.Length - 1 - i]);
		}
	}

	public void refreshMoneys()
	{
		for (int i = 0; i < DataManager.instance.moneyDatas.Length; i++)
		{
			this.moneyItems[i].UpdateData(DataManager.instance.moneyDatas[DataManager.instance.moneyDatas.Length - 1 - i]);
		}
	}

	public void refreshCueList()
	{
		while (this.cueGrid.gameObject.transform.childCount > 0)
		{
			// The loop ends only when childCount reaches zero, so each Destroy call must detach
			// the child from cueGrid straight away.
			NGUITools.Destroy(this.cueGrid.gameObject.transform.GetChild(0).gameObject);
		}
		foreach (CueData cueData in DataManager.instance.cues)
		{
			ShopCueItem cueItem = NGUITools.AddChild(this.cueGrid.gameObject, DisplayManager.GetPrefab("ngui/components/ShopCueItem", true)).GetComponent<ShopCueItem>();
			cueItem.UpdateData(cueData);
		}
		// Reposition lays out the newly added cue items in the grid.
		this.cueGrid.Reposition();
	}

	public void refreshBoosters()
	{
		BoosterData boosterData = null;
		BoosterPacketData[] boosterPackets = null;
		// Each booster type needs at least two packets. boosterItems slots 0, 1 and 2 hold
		// SPEED_STRIKE, LONG_TARGET and SMART_TARGET in that order.
		boosterData = DataManager.instance.GetBoosterData(BoosterType.SPEED_STRIKE);
		boosterPackets = DataManager.instance.GetBoosterPackets(BoosterType.SPEED_STRIKE);
		this.boosterItems[0].UpdateData(boosterData, boosterPackets[0], boosterPackets[1]);
		boosterData = null;
		boosterPackets = null;
		boosterData = DataManager.instance.GetBoosterData(BoosterType.LONG_TARGET);
		boosterPackets = DataManager.instance.GetBoosterPackets(BoosterType.LONG_TARGET);
		this.boosterItems[1].UpdateData(boosterData, boosterPackets[0], boosterPackets[1]);
		boosterData = null;
		boosterPackets = null;
		boosterData = DataManager.instance.GetBoosterData(BoosterType.SMART_TARGET);
		boosterPackets = DataManager.instance.GetBoosterPackets(BoosterType.SMART_TARGET);
		this.boosterItems[2].UpdateData(boosterData, boosterPackets[0], boosterPackets[1]);
		boosterData = null;
		boosterPackets = null;
	}

	public void onCloseClicked()
	{
		DisplayManager.instance.HideShopPopup();
	}

	private void OnTabPassiveButtonClicked(GameObject tabButton)
	{
		// The tab number is the single digit at index 16 of the button's name, so each passive
		// button name must have a digit from 1 to 4 there.
		this.changeTab(int.Parse(tabButton.name.Substring(16, 1)));
	}

	public void changeTab(int index)
	{
		for (int i = 0; i < this.tabButtons.Length; i++)
		{
			NGUITools.SetActive(this.tabButtons[i].gameObject, false);
		}
		for (int j = 0; j < this.tabPassiveButtons.Length; j++)
		{
			NGUITools.SetActive(this.tabPassiveButtons[j].gameObject, true);
		}
		for (int k = 0; k < this.tabPanels.Length; k++)
		{
			NGUITools.SetActive(this.tabPanels[k].gameObject, false);
		}
		// The index is 1-based; TYPE_COIN, which is 1, maps to array element 0.
		NGUITools.SetActive(this.tabButtons[index - 1].gameObject, true);
		NGUITools.SetActive(this.tabPassiveButtons[index - 1].gameObject, false);
		NGUITools.SetActive(this.tabPanels[index - 1].gameObject, true);
	}

	public override void OnMobileBackClicked()
	{
		this.onCloseClicked();
	}

	public UIButton[] tabButtons;

	public UIButton[] tabPassiveButtons;

	public UIPanel[] tabPanels;

	public ShopBoosterItem[] boosterItems;

	public ShopChipItem[] chipItems;

	public ShopMoneyItem[] moneyItems;

	public UILabel ChipText;

	public UILabel MoneyText;

	public UIGrid cueGrid;

	public static int TYPE_COIN = 1;

	public static int TYPE_BOOSTER = 2;

	public static int TYPE_CUE = 3;

	public static int TYPE_MONEY = 4;
}
