/*
 * Runs the main lobby screen, which shows one room at a time from DataManager.instance.roomDatas
 * and routes lobby buttons to play or shop actions. Awake selects the room at availRoomIndex and
 * Start requests the top-25 lists. OnEnable refreshes the player profile and the chip and money
 * labels each time the lobby is shown again. changeRoom and UpdateRoomData set currentRoomIndex
 * and currentRoomData, and Play Now reads currentRoomData to get the bet and room id.
 */
using System;
using UnityEngine;

public class Lobby : MonoBase
{
	protected override void Awake()
	{
		base.Awake();
		this.changeRoom(DataManager.instance.availRoomIndex);
	}

	protected override void Start()
	{
		base.Start();
		DataManager.instance.getTop25Lists();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		this.UpdateDisplays();
	}

	private void UpdateDisplays()
	{
		this.playerProfile.UpdateUserData(DataManager.instance.myUserData);
		this.RefreshChipsAndMoney();
	}

	public void RefreshChipsAndMoney()
	{
		this.ChipPanel.transform.FindChild("ChipText").GetComponent<UILabel>().text = "$" + StringUtil.GetChipString(DataManager.instance.myUserData.chips);
		this.MoneyPanel.transform.FindChild("MoneyText").GetComponent<UILabel>().text = DataManager.instance.myUserData.money.ToString();
	}

	private void OnChipButtonClicked()
	{
		DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_COIN);
	}

	/// <summary>
	/// LobbyItem instances call this from their OnClick. The action is chosen by the item's
	/// GameObject name, and a name that matches no branch does nothing.
	/// </summary>
	public void onLobbyItemClicked(LobbyItem lobbyItem)
	{
		if (lobbyItem.name == "PlayNowButton")
		{
			Log.p(new object[]
			{
				"PlayNow Cliked"
			});
			// Play Now needs chips at least equal to the room bet; for example, a bet of 500 with
			// 400 chips opens the coin shop instead.
			if (this.currentRoomData.bet <= DataManager.instance.myUserData.chips)
			{
				OfflineManager.PlayOffline();
				ConnectionManager.Send(new QuickPlayCmdOut(this.currentRoomData.roomId), false, false);
			}
			else
			{
				DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_COIN);
			}
		}
		else if (lobbyItem.name == "PlayWithFriendsButton")
		{
			DisplayManager.instance.ShowPlayWithFriendsPopup();
		}
		else if (lobbyItem.name == "BoostersButton")
		{
			DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_BOOSTER);
		}
		else if (lobbyItem.name == "BuyCashButton")
		{
			DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_MONEY);
		}
		else if (lobbyItem.name == "BuyChipButton" || lobbyItem.name == "ShopButton")
		{
			DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_COIN);
		}
		else if (lobbyItem.name == "Top25Button")
		{
			DisplayManager.instance.ShowTop25Popup();
		}
	}

	public virtual void UpdateRoomData(RoomData roomData)
	{
		this.currentRoomData = roomData;
		this.roomNameText.text = Localization.Get("Lobby.Room." + roomData.roomName);
		// The prize shown is double the entry fee; for example, a bet of 250 shows a prize of 500.
		this.playNow.priceText.text = Localization.Get("Lobby.Item.Prize") + " " + StringUtil.GetChipString(roomData.bet * 2L);
		this.playNow.entryFeeText.text = Localization.Get("Lobby.Item.EntryFee") + " " + StringUtil.GetChipString(roomData.bet);
		this.playNow.levelText.text = Localization.Get("Lobby.Item.Level") + " " + roomData.minLevel;
		// The info and rule text keys end with the room's rules value appended.
		this.playNow.infoText.text = Localization.Get("Lobby.Item.PlayNow.Info" + roomData.rules);
		this.ruleText.text = Localization.Get("Lobby.Rule" + roomData.rules);
		// The same Play Now button is reused for every room, so it must be disabled below the
		// room's minimum level and enabled again otherwise.
		if (DataManager.instance.myUserData.level < roomData.minLevel)
		{
			this.playNow.gameObject.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			this.playNow.gameObject.GetComponent<UIButton>().isEnabled = true;
		}
	}

	public void OnSettingsClicked()
	{
		DisplayManager.instance.ShowSettingsPopup();
	}

	public void changeRoom(int index)
	{
		this.currentRoomIndex = index;
		this.UpdateRoomData(DataManager.instance.roomDatas[this.currentRoomIndex]);
	}

	public void OnNextClicked()
	{
		// Wraps forward; with 4 rooms, index 3 goes to 0.
		this.changeRoom((this.currentRoomIndex + 1) % DataManager.instance.roomDatas.Count);
	}

	public void OnPrevClicked()
	{
		// Adding Count before the modulo keeps the index non-negative; with 4 rooms, (0 - 1 + 4) %
		// 4 = 3.
		this.changeRoom((this.currentRoomIndex - 1 + DataManager.instance.roomDatas.Count) % DataManager.instance.roomDatas.Count);
	}

	public void OnBuyMoneyClicked()
	{
		DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_MONEY);
	}

	public void OnBuyChipClicked()
	{
		DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_COIN);
	}

	public void OnBuyCueClicked()
	{
		DisplayManager.instance.ShowShopPopup(ShopPopup.TYPE_CUE);
	}

	/// <summary>
	/// Empty here; LobbyW overrides it to show the cue sprite.
	/// </summary>
	public virtual void changeCueSprite(string cueId)
	{
	}

	public PlayerProfile playerProfile;

	public GameObject ChestPanel;

	public GameObject ChipPanel;

	public GameObject MoneyPanel;

	public RoomData currentRoomData;

	public int currentRoomIndex;

	public UILabel roomNameText;

	public UILabel ruleText;

	public LobbyItem playNow;
}
