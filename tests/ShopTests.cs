/*
 * Drives the client's shop against the test server: play now without enough chips, booster
 * purchase and use, the client's own price check, cue purchase and selection, and chip and money
 * packs through the test store. Each test logs in a fresh guest, who begins with 1000 chips and 10
 * money, and compares the client's labels and data with the server's user, read under server.Sync.
 * ShopOpponentTests adds a ProtocolClient guest as opponent to see a booster used by the other
 * player.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Server;
using UnityEngine;
using Xunit;

public class ShopTests : ClientTest
{
	const string Shop = "UI Root/PopupsM/ShopPopupM";
	/// <summary>
	/// Booster rows are numbered from 1, each with Button1 paying chips and Button2 paying money.
	/// </summary>
	const string Row = Shop + "/BoosterPanel/BoosterItem";

	string Login()
	{
		LoginAsGuest();
		return DataManager.instance.myUserData.userId;
	}

	[Fact]
	public void PlayNowWithTooFewChips()
	{
		string id = Login();
		lock (server.Sync)
			ServerUser(id).chips = 100;
		ConnectionManager.Send(new ChipRefreshCmdOut(), false, false);
		Until(() => Label(Lobby + "/ChipPanel/ChipText") == "$100");
		Host.Click(Lobby + "/PlayNowButton");
		Until(() => Active(Shop));
		// Play now opens the shop on the chip tab instead of starting a game, and the guest never
		// joins a queue.
		Assert.True(Active(Shop + "/TabButton1") && Active(Shop + "/ChipPanel"));
		Assert.False(Active(Shop + "/TabPassiveButton1") || Active(Shop + "/BoosterPanel") || Active(Shop + "/CuePanel") || Active(Shop + "/MoneyPanel"));
		Assert.False(Game.isOfflineGame);
		Host.Run(0.5f);
		lock (server.Sync)
			Assert.DoesNotContain(server.Queues.Values, q => q.Any(u => u.id == id));
	}

	[Fact]
	public void Boosters()
	{
		string id = Login();
		Host.Click(Lobby + "/BoostersButton");
		Until(() => Active(Shop + "/BoosterPanel"));
		Assert.Equal("500", Label(Row + "1/Button1/PriceText"));
		Assert.Equal(string.Format(Localization.Get("ShopPopup.BoosterBuy"), 20), Label(Row + "2/Button2/InfoText"));
		Host.Click(Row + "1/Button1"); // 5 for 500 chips
		Until(() => Active(Row + "1/InfoText"));
		Host.Click(Row + "2/Button2"); // 20 for 5 money
		Until(() => Active(Row + "2/InfoText"));
		Assert.Equal(string.Format(Localization.Get("ShopPopup.BoosterRemaining"), 5), Label(Row + "1/InfoText"));
		Assert.False(Active(Row + "1/Button1") || Active(Row + "1/Button2"));
		// Both buys show: 1000 - 500 chips leaves $500 and 10 - 5 money leaves 5; the row shows
		// what remains and hides both buttons.
		Assert.Equal("$500", Label(Shop + "/ChipText"));
		Assert.Equal("5", Label(Shop + "/MoneyText"));
		Assert.Equal("$500", Label(Lobby + "/ChipPanel/ChipText"));
		Assert.Equal(20, DataManager.instance.GetBoosterData(BoosterType.LONG_TARGET).count);
		User user = ServerUser(id);
		lock (server.Sync)
			Assert.True(user.chips == 500 && user.money == 5 && user.boosters["SPEED_STRIKE"] == 5 && user.boosters["LONG_TARGET"] == 20);

		// At the practice table the booster buttons use them: one taken, its effect on my cue.
		Host.Click(Shop + "/BackButton");
		Host.Click(Lobby + "/PlayNowButton");
		// Smart target is disabled because none are owned, while speed strike is enabled.
		Until(() => Active("UI Root/TableUIM") && !GameObject.Find("UI Root/TableUIM/SmartTargetButton").GetComponent<UIButton>().isEnabled); // none of these
		Assert.True(GameObject.Find("UI Root/TableUIM/SpeedStrikeButton").GetComponent<UIButton>().isEnabled);
		CueScript cue = Game.game.table.myCue;
		Host.Click("UI Root/TableUIM/SpeedStrikeButton");
		Until(() => cue.speedBooster);
		// One use takes one on client and server, 5 to 4, and disables the button.
		Assert.Equal(4, DataManager.instance.GetBoosterData(BoosterType.SPEED_STRIKE).count);
		Assert.False(GameObject.Find("UI Root/TableUIM/SpeedStrikeButton").GetComponent<UIButton>().isEnabled);
		lock (server.Sync)
			Assert.Equal(4, user.boosters["SPEED_STRIKE"]);
		Host.Click("UI Root/TableUIM/LongTargetButton");
		Until(() => cue.GetComponent<CueLine>().boosterExtend);
		// Long target extends the cue line without setting boosterSmart, and its count goes from
		// 20 to 19.
		Assert.False(cue.GetComponent<CueLine>().boosterSmart);
		Assert.Equal(19, DataManager.instance.GetBoosterData(BoosterType.LONG_TARGET).count);
	}

	[Fact]
	public void BoosterPriceCheck()
	{
		string id = Login();
		Host.Click(Lobby + "/BoostersButton");
		Until(() => Active(Shop + "/BoosterPanel"));
		UserData me = DataManager.instance.myUserData;
		// Only the client's figures change, one short of each price, so the refusals below come
		// from the client's check.
		me.chips = 499;
		me.money = 4;
		Host.Click(Row + "1/Button2"); // 5 money
		// Short of money, the shop switches to the money tab; short of chips, to the chip tab;
		// TabPassiveButton2 returns to the boosters with both buttons still there.
		Assert.True(Active(Shop + "/MoneyPanel") && Active(Shop + "/TabButton4"));
		Host.Click(Shop + "/TabPassiveButton2");
		Host.Click(Row + "1/Button1"); // 500 chips
		Assert.True(Active(Shop + "/ChipPanel") && Active(Shop + "/TabButton1"));
		Host.Click(Shop + "/TabPassiveButton2");
		Assert.True(Active(Row + "1/Button1") && Active(Row + "1/Button2"));
		me.chips = 500;
		// Exactly 500 chips is enough: the buttons hide at once, before the server confirms.
		Host.Click(Row + "1/Button1"); // just enough
		Assert.False(Active(Row + "1/Button1"));
		Until(() => Active(Row + "1/InfoText"));
		lock (server.Sync)
			Assert.Equal(5, ServerUser(id).boosters["SPEED_STRIKE"]);
	}

	[Fact]
	public void Cues()
	{
		string id = Login();
		Host.Click(Lobby + "/CueButton");
		Until(() => Active(Shop + "/CuePanel"));
		ShopCueItem[] rows = GameObject.Find(Shop + "/CuePanel/CueGrid").GetComponentsInChildren<ShopCueItem>();
		Assert.Equal(new[] { "Standard Cue", "Oak Cue", "Carbon Cue", "Gold Cue" }, rows.Select(r => r.nameText.text));
		Assert.True(rows[0].useText.gameObject.activeSelf && rows[2].buyButton.gameObject.activeSelf && rows[2].moneyIcon.gameObject.activeSelf);
		// SendMessage calls the button's OnClick handler directly; Carbon costs all 10 money.
		rows[2].buyButton.SendMessage("OnClick"); // Carbon, 10 money
		Until(() => DataManager.instance.selectedCue.cueId == "CUE2");
		// Rows are fetched again after the purchase; there are still four.
		rows = GameObject.Find(Shop + "/CuePanel/CueGrid").GetComponentsInChildren<ShopCueItem>();
		Assert.Equal(4, rows.Length);
		// Carbon is now in use, Standard can be used again and Oak can still be bought.
		Assert.True(rows[2].useText.gameObject.activeSelf && rows[0].useButton.gameObject.activeSelf && rows[1].buyButton.gameObject.activeSelf);
		Assert.Equal("0", Label(Shop + "/MoneyText"));
		Assert.Equal("0", Label(Lobby + "/MoneyPanel/MoneyText"));
		User user = ServerUser(id);
		lock (server.Sync)
			Assert.True(user.money == 0 && user.cues.Contains("CUE2") && user.selectedCue == "CUE2");

		rows[0].useButton.SendMessage("OnClick");
		Until(() => DataManager.instance.selectedCue.cueId == "DEFAULT");
		lock (server.Sync)
			Assert.Equal("DEFAULT", user.selectedCue);

		// Gold costs 50 money: the server refuses, nothing is paid or owned.
		rows = GameObject.Find(Shop + "/CuePanel/CueGrid").GetComponentsInChildren<ShopCueItem>();
		rows[3].buyButton.SendMessage("OnClick");
		Host.Run(0.5f);
		Assert.False(DataManager.instance.GetCueData("CUE3").isPurchased);
		Assert.Equal(0, DataManager.instance.myUserData.money);
		Assert.Equal("DEFAULT", DataManager.instance.selectedCue.cueId);

		// At the table the cue shop opens from the settings panel; the cue sprite follows the use.
		Host.Click(Shop + "/BackButton");
		Host.Click(Lobby + "/PlayNowButton");
		Until(() => Active("UI Root/TableUIM/SettingsButton"));
		// The table cue's big sprite is named after the selected cue, DEFAULT here.
		SpriteRenderer big = Game.game.table.myCue.transform.FindChild("BigCue").GetComponent<SpriteRenderer>();
		Assert.Equal("DEFAULT", big.sprite?.name);
		Host.Click("UI Root/TableUIM/SettingsButton");
		Host.Click("UI Root/PopupsM/SettingsPanelM/CuesButton");
		Until(() => Active(Shop + "/CuePanel"));
		GameObject.Find(Shop + "/CuePanel/CueGrid").GetComponentsInChildren<ShopCueItem>()[2].useButton.SendMessage("OnClick");
		// Using Carbon from the table's shop swaps the sprite to CUE2.
		Until(() => big.sprite != null && big.sprite.name == "CUE2");
	}

	[Fact]
	public void ChipAndMoneyPacks()
	{
		string id = Login();
		Host.Click(Lobby + "/BuyChipButton");
		Until(() => Active(Shop + "/ChipPanel"));
		// One shop item per chip pack and per money pack in the client's data; the labels keep a
		// trailing space.
		Assert.Equal(DataManager.instance.chipDatas.Length, GameObject.Find(Shop + "/ChipPanel").GetComponentsInChildren<ShopChipItem>().Length);
		Assert.Equal("1M Chips ", Label(Shop + "/ChipPanel/ChipItem1/chip"));
		Assert.Equal("$9.99", Label(Shop + "/ChipPanel/ChipItem1/price"));
		Assert.Equal("$0.99", Label(Shop + "/ChipPanel/ChipItem3/price"));
		Host.Click(Shop + "/TabPassiveButton4");
		Assert.Equal(DataManager.instance.moneyDatas.Length, GameObject.Find(Shop + "/MoneyPanel").GetComponentsInChildren<ShopMoneyItem>().Length);
		Assert.Equal("120 Cash ", Label(Shop + "/MoneyPanel/MoneyItem2/money"));
		Assert.Equal("$4.99", Label(Shop + "/MoneyPanel/MoneyItem2/price"));

		// The store answers unpaid: nothing is credited.
		Host.Click(Shop + "/MoneyPanel/MoneyItem2");
		Host.Run(0.5f);
		// The unpaid answer leaves the shop open, shows no payment popup and keeps the money at
		// 10.
		Assert.True(Active(Shop) && DisplayManager.instance.paymentPopup == null);
		lock (server.Sync)
			Assert.Equal(10, ServerUser(id).money);

		// A completed purchase is verified by the server, credited and shown.
		Host.Click(Shop + "/TabPassiveButton1");
		// Makes the test store complete the next purchase instead of leaving it unpaid.
		Unibiller.CompleteNextPurchase();
		Host.Click(Shop + "/ChipPanel/ChipItem3"); // 50K chips
		Until(() => DisplayManager.instance.paymentPopup != null);
		Assert.False(Active(Shop));
		// 1000 chips plus the 50K pack give 51000, shown as "$51K".
		Until(() => DataManager.instance.myUserData.chips == 51000);
		Assert.Equal("$51K", Label(Lobby + "/ChipPanel/ChipText"));
		lock (server.Sync)
			Assert.Equal(51000, ServerUser(id).chips);
		PaymentPopup popup = DisplayManager.instance.paymentPopup;
		// The popup names the pack together with its game and shows the chip icon, not the money
		// icon.
		Assert.Equal(string.Format(Localization.Get("PaymentPopup.InfoChip"), "50K Chips (Pool)"), popup.infoText.text);
		Assert.True(popup.chipIcon.gameObject.activeSelf && !popup.moneyIcon.gameObject.activeSelf);
		Host.Click(Host.PathOf(popup.gameObject) + "/CloseButton");
		Until(() => DisplayManager.instance.paymentPopup == null);
	}
}

public class ShopOpponentTests : ClientTest
{
	[Fact]
	public void BoosterUseSeenByOpponent()
	{
		LoginAsGuest();
		using ProtocolClient other = ProtocolClient.Guest(tcpPort);
		// The opponent buys speed strikes with 8001 and queues with 1003 in the room the lobby
		// shows; waiting for a queue of one makes play now match the two.
		other.Send(8001, new JsonObject { ["packetId"] = "SPEED_STRIKE_5" });
		other.Send(1003, new JsonObject { ["roomId"] = DataManager.instance.roomDatas[DisplayManager.instance.lobby.currentRoomIndex].roomId });
		Until(() => { lock (server.Sync) return server.Queues.Values.Any(q => q.Count == 1); });
		Host.Click(Lobby + "/PlayNowButton");
		// Waits for the opponent's turn with the tutorial check no longer pending, so the booster
		// arrives mid turn.
		Until(() => Game.game != null && Game.game.TurnData != null && !Game.isMyTurn && !Game.game.IsInvoking("checkTutorial"));
		other.Send(8002, new JsonObject { ["boosterId"] = "SPEED_STRIKE" });
		// The opponent's 8002 use sets the speed booster on its cue only and shows the booster
		// message, while the player's own count stays 0.
		Until(() => Game.game.table.opponentCue.speedBooster);
		Assert.False(Game.game.table.myCue.speedBooster);
		Until(() => DisplayManager.instance.messagePanel?.messageText.text == Localization.Get("Boosters.SPEED_STRIKE"));
		Assert.Equal(0, DataManager.instance.GetBoosterData(BoosterType.SPEED_STRIKE).count);
	}
}
