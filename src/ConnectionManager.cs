using UnityEngine;
using JsonFx.Json;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading;


public class ConnectionManager : MonoBase
{
	
	public class VectorConverter : JsonConverter
	{
		public VectorConverter() {}
		
		public override bool CanConvert(Type t)
		{
			return t == typeof(Vector3);
		}
		
		public override Dictionary<string,object> WriteJson(Type type, object value)
		{
			Vector3 vector = (Vector3)value;
			
			var output = new Dictionary<string, object>();           
			
			output.Add("x",vector.x);
			output.Add("y",vector.y);
			output.Add("z",vector.z);          
			return output;

		}
		
		public override object ReadJson(Type type, Dictionary<string,object> value)
		{
			return new Vector3(CastFloat(value["x"]), CastFloat(value["y"]), CastFloat(value["z"]));
		}
		
	}
		
	
	private delegate void DataClassSetterDelegate<T> (CommandObject commandObject, JsonReader reader = null) where T : DataClass;
	
	
	//pings users at every 4 seconds. 
	public const float pingTimerLatency = 4f;
	
	public static ConnectionManager instance;
	public static ISocket socket;
	
	private static ArrayList commandPool = new ArrayList();
	
	private Hashtable commandReaders = new Hashtable();
	private Hashtable processFunctions = new Hashtable();
	
	public static bool isFacebookCallEnable = false;
	public static bool isWelcomViewEnable = false;
	public static bool showDisconnectPopup = false;
	
	LoginCmdOut command;

	string urlCustomNotif;

	
	void Awake ()
	{		
		instance = this;
		
		// 1000
		setCommandReader<LoginCmdIn>(ConnectionConsts.LoginCmdIn, setDataClass<LoginCmdIn>, OnLoginCmdIn);
		// 1001
		setCommandReader<JoinRoomCmdIn>(ConnectionConsts.JoinRoomCmdIn, setDataClass<JoinRoomCmdIn>, OnJoinRoomCmdIn);
		// 1003
		setCommandReader<QuickPlayCmdIn>(ConnectionConsts.QuickPlayCmdIn, setDataClass<QuickPlayCmdIn>, OnQuickPlayCmdIn);
		// 1005
		setCommandReader<JoinTableCmdIn>(ConnectionConsts.JoinTableCmdIn, setDataClass<JoinTableCmdIn>, OnJoinTableCmdIn);

		// 5002
		setCommandReader<TableSimulationCmdIn>(ConnectionConsts.TableSimulationCmdIn, setDataClass<TableSimulationCmdIn>, OnTableSimulationCmdIn);
		// 5004
		setCommandReader<TurnChangeCmd>(ConnectionConsts.TurnChangeCmd, setDataClass<TurnChangeCmd>, OnTurnChangeCmd);
		// 5006
		setCommandReader<CueMoveCmd>(ConnectionConsts.CueMoveCmd, setDataClass<CueMoveCmd>, OnCueMoveCmd);
		// 5007
		setCommandReader<WhiteBallMoveCmd>(ConnectionConsts.WhiteBallMoveCmd, setDataClass<WhiteBallMoveCmd>, OnWhiteBallMoveCmd);
		// 5008
		setCommandReader<SpinSelectCmd>(ConnectionConsts.SpinSelectCmd, setDataClass<SpinSelectCmd>, OnSpinSelectCmd);
		// 5009
		setCommandReader<SelectHoleCmd>(ConnectionConsts.SelectHoleCmd, setDataClass<SelectHoleCmd>, OnSelectHoleCmd);
		// 5001
		setCommandReader<HitCmd>(ConnectionConsts.HitCmd, setDataClass<HitCmd>, OnHitCmd);
		// 5003
		setCommandReader<EndTurnCmd>(ConnectionConsts.EndTurnCmd, setDataClass<EndTurnCmd>, OnEndTurnCmd);
		// 5005
		setCommandReader<GameEndCmdIn>(ConnectionConsts.GameEndCmdIn, setDataClass<GameEndCmdIn>, OnGameEndCmdIn);
		// 1006
		setCommandReader<LeaveTableCommandIn>(ConnectionConsts.LeaveTableCmd, setDataClass<LeaveTableCommandIn>, OnLeaveTableCommandIn);
		// 1007
		setCommandReader<PlayAgainCommandIn>(ConnectionConsts.PlayAgainCmd, setDataClass<PlayAgainCommandIn>, OnPlayAgainCommandIn);
		// 3006
		setCommandReader<FriendRequestCmdIn>(ConnectionConsts.FriendRequestCmdIn, setDataClass<FriendRequestCmdIn>, OnFriendRequestCmdIn);
		// 3008
		setCommandReader<FriendRespondCmdIn>(ConnectionConsts.FriendRespondCmdIn, setDataClass<FriendRespondCmdIn>, OnFriendRespondCmdIn);
		// 3007
		setCommandReader<FriendDeleteCmdIn>(ConnectionConsts.FriendDeleteCmdIn, setDataClass<FriendDeleteCmdIn>, OnFriendDeleteCmdIn);
		//1100
		setCommandReader<UserInfoCmdIn>(ConnectionConsts.UserInfoCmdIn, setDataClass<UserInfoCmdIn>, OnUserInfoCmdIn);
		//8000
		setCommandReader<BuyCueCmd>(ConnectionConsts.BuyCueCmd, setDataClass<BuyCueCmd>, OnBuyCueCmd);
		//8003
		setCommandReader<ChangeCueCmd>(ConnectionConsts.ChangeCueCmd, setDataClass<ChangeCueCmd>, OnChangeCueCmd);
		//8001
		setCommandReader<BuyBoosterCmdIn>(ConnectionConsts.BuyBoosterCmdIn, setDataClass<BuyBoosterCmdIn>, OnBuyBoosterCmdIn);
		//8002
		setCommandReader<UseBoosterCmdIn>(ConnectionConsts.UseBoosterCmdIn, setDataClass<UseBoosterCmdIn>, OnUseBoosterCmdIn);
		//1101
		setCommandReader<ChipRefreshCmdIn>(ConnectionConsts.ChipRefreshCmdIn, setDataClass<ChipRefreshCmdIn>, OnChipRefreshCmdIn);
		//3005
		setCommandReader<FriendStatusChangeCmdIn>(ConnectionConsts.FriendStatusChangeCmdIn, setDataClass<FriendStatusChangeCmdIn>, OnFriendStatusChangeCmdIn);
		//1020
		setCommandReader<UserInfoChangeCmd>(ConnectionConsts.UserInfoChangeCmd, setDataClass<UserInfoChangeCmd>, OnUserInfoChangeCmd);
		//1021
		setCommandReader<ChallengeRequestCmdIn>(ConnectionConsts.ChallengeRequestCmdIn, setDataClass<ChallengeRequestCmdIn>, OnChallengeRequestCmdIn);
		//1022
		setCommandReader<ChallengeResponseCmdIn>(ConnectionConsts.ChallengeResponseCmdIn, setDataClass<ChallengeResponseCmdIn>, OnChallengeResponseCmdIn);
		//1011
		setCommandReader<ChatCmdIn>(ConnectionConsts.ChatCmdIn, setDataClass<ChatCmdIn>, OnChatCmdIn);
		//6000
		setCommandReader<SettingsCmdIn>(ConnectionConsts.SettingsCmdIn, setDataClass<SettingsCmdIn>, OnSettingsCmdIn);
		//1983
		setCommandReader<ServerCustomNotificationCmdIn>(ConnectionConsts.ServerCustomNotificationCmdIn,setDataClass<ServerCustomNotificationCmdIn>, OnServerCustomNotificationCmdIn);
		//1984
		setCommandReader<ServerAdvancedCustomNotificationCmdIn>(ConnectionConsts.ServerAdvancedCustomNotificationCmdIn,setDataClass<ServerAdvancedCustomNotificationCmdIn>, OnServerAdvancedCustomNotificationCmdIn);
		//8888
		setCommandReader<PingCmd>(ConnectionConsts.PingCmd,setDataClass<PingCmd>, OnPingCmd);
	}
	
	void Start ()
	{
		createSocket();
	}
	
	void OnApplicationQuit()
	{
		#if !UNITY_WEBPLAYER
		base.OnApplicationQuit();
		StopPingTimer();
		SocketThread.ReadEnable = false;
		socket.Close();
		socket = null;
		UnityEngine.Debug.Log("Appquit");
		#endif
	}
	
	
	public void javascriptCall(string var)
	{
		Log.p("incoming javascriptCall:",var);
	}
	
	private void createSocket()
	{
		if(socket == null)	
			socket = new SocketThread(DataManager.SERVER_URL, DataManager.SERVER_PORT, onRecieve, onConnectionComplete);
		return;
		
	}
	
	void Update()
	{
		lock(commandPool)
		{
			if (commandPool.Count>0)
			{
				CommandObject commandObject = (CommandObject)commandPool[0];
				// Taken off before it runs, so a handler that throws is not run again every frame.
				commandPool.RemoveAt(0);
				
				if(commandObject.processFunction != null)
				{
					try
					{
					commandObject.processFunction(commandObject.dataclass);
					}
					catch(Exception e)
					{
						if(UnityEngine.Debug.isDebugBuild)
							throw e;
						Log.w(e.StackTrace);
					}
				}
				else
				{
					Log.w(commandObject.commandId," could not be processed");
				}
			}
		}



		if (isFacebookCallEnable) {
			isFacebookCallEnable = false;
			FacebookUtils.CallFBInit ();
		}

		if (isWelcomViewEnable) {
			isWelcomViewEnable = false;
			Log.p ("FB.IsInitialized = " + FB.IsInitialized.ToString ());
			Log.p ("FB.IsLoggedIn = " + FB.IsLoggedIn.ToString ());

			if(!FB.IsInitialized)
			{
				FacebookUtils.CallFBInit();
			}
			else
			{
				if(!FB.IsLoggedIn)
					DisplayManager.instance.ShowWelcomeView ();
				else
					FacebookUtils.LoginFacebook ();
			}		
		}

		//show disconnect popup
		if(showDisconnectPopup)
		{
			showDisconnectPopup = false;

			if(DisplayManager.instance.welcomeView == null)
			{
				DisplayManager.instance.ShowInfoPopup();
				DisplayManager.instance.infoPopup.init(Localization.Get("Lobby.Alert.Disconnect"),Localization.Get("Lobby.Alert.AlertTitle"), Localization.Get("Lobby.Alert.DisconnectButton"),string.Empty, string.Empty, reloadClicked);
			}

			StopPingTimer();
		}
	}
	
	public void reloadClicked(ButtonType buttonType = ButtonType.OK)
	{
		CancelInvoke();
		OnApplicationQuit();
		Application.LoadLevel( 0 );// hard re-launch of game
		Awake();
	}
	
	// T is the data class read class
	private void setCommandReader<T>(int commandId, DataClassSetterDelegate<T> del, CommandObject.ProcessFunction processFunction) where T : DataClass
	{
		commandReaders[commandId] = del;
		processFunctions[commandId] = processFunction;
	}
	
	private void setDataClass<T>(CommandObject commandObject, JsonReader reader = null) where T : DataClass
	{
		if(commandObject.dataclass == null && reader != null)
		{
			commandObject.dataclass = reader.Deserialize<T>();
		}		
	}
	
	private void onRecieve(string message)
	{
		try
		{
			JsonReader jsonReader = new JsonReader(message);
		
			DataPackage dataPackage = jsonReader.Deserialize<DataPackage>();
			
			
			
			CommandObject commandObject = new CommandObject(dataPackage.command);
		
			if(dataPackage.compressed)
			{
				message = StringUtil.DeCompress(dataPackage.data);
			}
			else
			{
				message = dataPackage.data;
			}
			jsonReader = new JsonReader(message, JSONConverters.jsonReaderSettings);
			Delegate commandReader = (Delegate)commandReaders[dataPackage.command];
			
			if (commandReader != null)
			{
				commandReader.DynamicInvoke(commandObject, jsonReader);
				
				
				if(commandObject.dataclass != null)
				{
					commandObject.dataclass.command = dataPackage.command;
					commandObject.dataclass.command_name = dataPackage.command_name;
					commandObject.dataclass.error_code = dataPackage.error_code;
				}
			
				processCommand(commandObject);
			}
		}
		catch (Exception e)
		{
			Log.w("onRecieve Error",e.StackTrace, "\n", message);
		}
	}
	
	// *********************************** Command ID: 8888 Command Name: ping ***********************************************
	public void OnPingCmd(DataClass cmd)
	{
		PingCmd pingCmd = (PingCmd)cmd;
		PingManager.OnReceivePing(pingCmd.t);  
	}

	// *********************************** Command ID: 1984 Command Name: serverAdvancedCustomNotification ***********************************************
	public void OnServerAdvancedCustomNotificationCmdIn(DataClass cmd)
	{
		ServerAdvancedCustomNotificationCmdIn serverAdvancedCustomNotificationCmdIn = (ServerAdvancedCustomNotificationCmdIn)cmd;
		
		DisplayManager.instance.ShowInfoPopup();
		// Only a URL action gets its button; any other notice gets a plain OK.
		if (serverAdvancedCustomNotificationCmdIn.action != null && serverAdvancedCustomNotificationCmdIn.action.type == CustomNotificationActionData.NOTIFICATION_ACTION_TYPE.URL) {
				urlCustomNotif = serverAdvancedCustomNotificationCmdIn.action.payload;
				DisplayManager.instance.infoPopup.init (serverAdvancedCustomNotificationCmdIn.body, serverAdvancedCustomNotificationCmdIn.title, serverAdvancedCustomNotificationCmdIn.action.label, string.Empty,
			                        string.Empty, OnUrlCustomNotificationClicked);
		} else {
			DisplayManager.instance.infoPopup.init (serverAdvancedCustomNotificationCmdIn.body, ButtonType.OK, serverAdvancedCustomNotificationCmdIn.title, null);
		}
	}
	void OnUrlCustomNotificationClicked(ButtonType type) {
		Application.OpenURL (urlCustomNotif);
		reloadClicked ();
	}
	// *********************************** Command ID: 1983 Command Name: serverCustomNotification ***********************************************
	public void OnServerCustomNotificationCmdIn(DataClass cmd)
	{
		ServerCustomNotificationCmdIn serverCustomNotificationCmdIn = (ServerCustomNotificationCmdIn)cmd;

		if (serverCustomNotificationCmdIn.messageKey == ServerCustomNotificationTypes.RESTART) {
			DisplayManager.instance.ShowInfoPopup();
			DisplayManager.instance.infoPopup.init (string.Format( Localization.Get("ServerNotification." + ServerCustomNotificationTypes.RESTART),serverCustomNotificationCmdIn.parameters.time.ToString()), ButtonType.OK, Localization.Get("ServerNotification." + ServerCustomNotificationTypes.RESTART + "_title"),null);
		}
	}
	
	
	// *********************************** Command ID: 6000 Command Name: settings ***********************************************
	public void OnSettingsCmdIn(DataClass cmd)
	{
		SettingsCmdIn settingsCmdIn = (SettingsCmdIn)cmd;
	}
	
	
	// *********************************** Command ID: 1011 Command Name: chat ***********************************************
	public void OnChatCmdIn(DataClass cmd)
	{
		ChatCmdIn chatCmdIn = (ChatCmdIn)cmd;
		
		if(DisplayManager.instance.chatBaloons == null)
		{
			DisplayManager.instance.ShowChatBaloons();
		}
		DisplayManager.instance.chatBaloons.showMessage(chatCmdIn.user.userId, ChatPanel.GetMessage(chatCmdIn.templateId));
	}
	
	
	// *********************************** Command ID: 1022 Command Name: challengeResponse ***********************************************
	public void OnChallengeResponseCmdIn(DataClass cmd)
	{
		ChallengeResponseCmdIn challengeResponseCmdIn = (ChallengeResponseCmdIn)cmd;

		if(challengeResponseCmdIn.answer == 0 && challengeResponseCmdIn.userTo.userId != DataManager.instance.myUserData.userId)
		{
			if(DisplayManager.instance.playWithFriendsPopup != null)
			{
				DisplayManager.instance.HidePlayWithFriendsPopup();
			}
			DisplayManager.instance.ShowFriendRequestPopup(challengeResponseCmdIn.userTo , "cResponse" , false);	
		}
	
	}
	
	
	// *********************************** Command ID: 1021 Command Name: challengeRequest ***********************************************
	public void OnChallengeRequestCmdIn(DataClass cmd)
	{
		ChallengeRequestCmdIn challengeRequestCmdIn = (ChallengeRequestCmdIn)cmd;

		if(challengeRequestCmdIn.error_code == 0 && challengeRequestCmdIn.userRequestFrom.userId != DataManager.instance.myUserData.userId && SettingsManager.settings.gameRequest)
		{
			DisplayManager.instance.ShowFriendRequestPopup(challengeRequestCmdIn.userRequestFrom, "cRequest" ,false);
		}
	}
	
	
	private void OnUserInfoChangeCmd(DataClass cmd)
	{
		UserInfoChangeCmd userInfoChangeCmd = (UserInfoChangeCmd)cmd;
		if(userInfoChangeCmd.user.userId == DataManager.instance.myUserData.userId)
		{
			DataManager.instance.SetMyUserLevel(userInfoChangeCmd.user.level, userInfoChangeCmd.user.levelGroup, userInfoChangeCmd.user.exp);
			DataManager.instance.SetMyUserChips(userInfoChangeCmd.user.chips);
			DataManager.instance.SetMyUserMoney(userInfoChangeCmd.user.money);


			if(DisplayManager.instance.gameStartPopup != null)
			{
				DisplayManager.instance.gameStartPopup.playerProfile1.UpdateUserData(userInfoChangeCmd.user);
			}
		}
		else
		{
			PlayerProfile playerProfile = DisplayManager.instance.tableUI.getProfile(userInfoChangeCmd.user.userId);
			if(playerProfile != null)
			{
				playerProfile.UpdateUserData(userInfoChangeCmd.user);
			}

			if(DisplayManager.instance.gameStartPopup != null)
			{
				DisplayManager.instance.gameStartPopup.playerProfile2.UpdateUserData(userInfoChangeCmd.user);
			}
		}


	}
	
	private void OnFriendStatusChangeCmdIn(DataClass cmd)
	{
		FriendStatusChangeCmdIn friendStatusChangeCmdIn = (FriendStatusChangeCmdIn)cmd;

		DataManager.instance.UpdateFriend(friendStatusChangeCmdIn.userId, friendStatusChangeCmdIn.isInTable, friendStatusChangeCmdIn.online,friendStatusChangeCmdIn.isAvailForChallenge);

	}
	
	private void OnChipRefreshCmdIn(DataClass cmd)
	{
		ChipRefreshCmdIn chipRefreshCmdIn = (ChipRefreshCmdIn)cmd;
		
		DataManager.instance.SetMyUserChips(chipRefreshCmdIn.user.chips);
		DataManager.instance.SetMyUserMoney(chipRefreshCmdIn.user.money);
	}

	private void OnBuyBoosterCmdIn(DataClass cmd)
	{
		BuyBoosterCmdIn buyBoosterCmdIn = (BuyBoosterCmdIn)cmd;

		if (buyBoosterCmdIn.error_code == 0) {
			DataManager.instance.userBoosters = buyBoosterCmdIn.userBoosters;
			if (DisplayManager.instance.shopPopup != null)
				DisplayManager.instance.shopPopup.refreshBoosters();
			if (NGUITools.GetActive(DisplayManager.instance.tableUI.gameObject))
				DisplayManager.instance.tableUI.playingEnabled = DisplayManager.instance.tableUI.playingEnabled;

			BoosterPacketData boosterPacket = DataManager.instance.GetBoosterPacket (buyBoosterCmdIn.packetId);
			if (boosterPacket.priceType == "TYPE_COIN") {
				DataManager.instance.SetMyUserChips(DataManager.instance.myUserData.chips - boosterPacket.price);
			} else {
				DataManager.instance.SetMyUserMoney(DataManager.instance.myUserData.money - boosterPacket.price);
			}
		}
	}
	
	private void OnUseBoosterCmdIn(DataClass cmd)
	{
		UseBoosterCmdIn useBoosterCmdIn = (UseBoosterCmdIn)cmd;

		DisplayManager.instance.game.useBooster(useBoosterCmdIn);
		if (Game.isMyTurn)
		{
			DataManager.instance.userBoosters = useBoosterCmdIn.userBoosters;			
		}

		if (DisplayManager.instance.shopPopup != null)
			DisplayManager.instance.shopPopup.refreshBoosters();
	}
	
	private void OnBuyCueCmd(DataClass cmd)
	{
		BuyCueCmd buyCueCmd = (BuyCueCmd)cmd;

		if (buyCueCmd.error_code == 0) {
			DataManager.instance.GetCueData(buyCueCmd.cueId).isPurchased = true;
			DataManager.instance.SetSelectedCue (buyCueCmd.cueId);
			if (DisplayManager.instance.shopPopup != null)
				DisplayManager.instance.shopPopup.refreshCueList ();

			CueData cueData = DataManager.instance.GetCueData (buyCueCmd.cueId);
			if (cueData.priceType == "TYPE_COIN") {
				DataManager.instance.SetMyUserChips(DataManager.instance.myUserData.chips - cueData.price);
			} else {
				DataManager.instance.SetMyUserMoney(DataManager.instance.myUserData.money - cueData.price);
			}
		}
	}
	
	private void OnChangeCueCmd(DataClass cmd)
	{
		ChangeCueCmd changeCueCmd = (ChangeCueCmd)cmd;
		
		DataManager.instance.SetSelectedCue (changeCueCmd.cueId);
		if (DisplayManager.instance.shopPopup != null)
			DisplayManager.instance.shopPopup.refreshCueList ();
	}
	
	
	
	private void OnJoinTableCmdIn(DataClass cmd)
	{
		JoinTableCmdIn joinTableCmdIn = (JoinTableCmdIn)cmd;

		DisplayManager.instance.lobby.changeRoom(DataManager.instance.GetRoomIndex(joinTableCmdIn.roomId));
		DisplayManager.instance.HideLobby();
		DisplayManager.instance.game.gameObject.SetActive(true);

		DisplayManager.instance.game.init(joinTableCmdIn);
		
		if(DisplayManager.instance.playWithFriendsPopup != null)
		{
			DisplayManager.instance.HidePlayWithFriendsPopup();
		}

		if(joinTableCmdIn.tableInfo.time > 0)
		{
			OfflineManager.StopOfflinePlay();
			if(DisplayManager.instance.gameStartPopup == null)
			{
				DisplayManager.instance.ShowGameStartPopup();
			}
			
			DisplayManager.instance.gameStartPopup.init(joinTableCmdIn.players);
			DisplayManager.instance.gameStartPopup.SetCloseTimer(joinTableCmdIn.tableInfo.time);
			
			//only for start prize
			if(joinTableCmdIn.tableInfo.bet > 0)
				NGUITools.SetActive(DisplayManager.instance.gameStartPopup.prizePanel.gameObject, true);
			else
				NGUITools.SetActive(DisplayManager.instance.gameStartPopup.prizePanel.gameObject, false);

			CancelInvoke("OnFpsLogTimerEnd");
			Invoke("OnFpsLogTimerEnd", DataManager.CONFIG.timeForFpsLog);
		}
		else
		{
			DisplayManager.instance.HideGameStartPopup();
		}
		DisplayManager.instance.ShowTableUI();
		DisplayManager.instance.tableUI.updatePlayerProfile(joinTableCmdIn.players);
		DisplayManager.instance.tableUI.prizeText.text = StringUtil.GetChipString(joinTableCmdIn.tableInfo.bet * 2);
		
		
		if(Game.isOfflineGame)
		{			
			Game.game.table.changeBallCollisionDetection(CollisionDetectionMode.ContinuousDynamic);
		}
		else
		{
			Game.game.table.changeBallCollisionDetection(CollisionDetectionMode.Discrete);
		}
	}



	private void OnFpsLogTimerEnd()
	{
		DisplayManager.instance.sendFpsLog(true);
	}

	
	
	private void OnGameEndCmdIn(DataClass cmd)
	{
		GameEndCmdIn gameEndCmdIn = (GameEndCmdIn)cmd;
		if (DisplayManager.instance.game.gameObject.activeSelf) {
			DisplayManager.instance.game.gameEnd(gameEndCmdIn);
			DisplayManager.instance.ShowGameEndPopup();
			DisplayManager.instance.gameEndPopup.init(gameEndCmdIn);

			//first game end adjust event
			if(StorageUtil.ReadFirstGameEnd() == string.Empty)
			{
				BIManager.sendAdjustFirstGameEnd();
				StorageUtil.WriteFirstGameEnd();
			}
		}
		foreach (PlayerData playerData in gameEndCmdIn.players)
		{
			if(playerData.userId == DataManager.instance.myUserData.userId)
			{
				//adjust events
				if(DataManager.instance.myUserData.level == 2 && playerData.level == 3)
				{
					BIManager.sendAdjustLevel3();
				}

				DataManager.instance.SetMyUserChips(playerData.chips);
				DataManager.instance.SetMyUserLevel(playerData.level, playerData.levelGroup, playerData.exp);
				
				if(DisplayManager.instance.gameStartPopup != null)
				{
					DisplayManager.instance.gameStartPopup.playerProfile1.UpdateUserData(playerData);
					DisplayManager.instance.gameStartPopup.statisticPanel1.UpdateData(playerData.stats);
				}
			}
			else
			{
				DisplayManager.instance.tableUI.updatePlayerProfile(playerData);
				
				if(DisplayManager.instance.gameStartPopup != null)
				{
					DisplayManager.instance.gameStartPopup.playerProfile2.UpdateUserData(playerData);
					DisplayManager.instance.gameStartPopup.statisticPanel2.UpdateData(playerData.stats);
				}
			}
		}
	}
	
	private void OnPlayAgainCommandIn(DataClass cmd)
	{
		PlayAgainCommandIn playAgainCmd = (PlayAgainCommandIn)cmd;
		
		DisplayManager.instance.game.playAgain(playAgainCmd);
	}
	
	private void OnLeaveTableCommandIn(DataClass cmd)
	{
		LeaveTableCommandIn leaveTableCmd = (LeaveTableCommandIn)cmd;

		if(leaveTableCmd.error_code != 0)
		{
			return;
		}
		
		DisplayManager.instance.game.leaveTable(leaveTableCmd);
		
		if(leaveTableCmd.uid == DataManager.instance.myUserData.userId)
		{
			DisplayManager.instance.HideGameEndPopup();
			DisplayManager.instance.ShowLobby();
			DisplayManager.instance.game.gameObject.SetActive(false);
			DisplayManager.instance.HideTableUI();
		}
	}
	
	private void OnQuickPlayCmdIn(DataClass cmd)
	{
		QuickPlayCmdIn quickPlayCmdIn = (QuickPlayCmdIn)cmd;
		
		if(!IsInvoking("onCommandTimerTick") && Game.isOfflineGame)
		{
			StartCommandTimer();
		}
		
	}
	
	
	private void OnTurnChangeCmd(DataClass cmd)
	{
		TurnChangeCmd turnChangeCmd = (TurnChangeCmd)cmd;
		DisplayManager.instance.game.turnChange(turnChangeCmd);
	}
	
	
	private void OnTableSimulationCmdIn(DataClass cmd)
	{
		TableSimulationCmdIn tableSimulationCmdIn = (TableSimulationCmdIn)cmd;
		
		Game.game.receiveSimulation(tableSimulationCmdIn);
	}
	
	private void OnCueMoveCmd(DataClass cmd)
	{
		CueMoveCmd cueMoveCmd = (CueMoveCmd)cmd;
		
		Game.game.cueMoved(cueMoveCmd);
	}
	
	private void OnWhiteBallMoveCmd(DataClass cmd)
	{
		WhiteBallMoveCmd whiteBallMoveCmd = (WhiteBallMoveCmd)cmd;
		
		Game.game.whiteBallMoved(whiteBallMoveCmd);
	}
	
	
	private void OnSpinSelectCmd(DataClass cmd)
	{
		SpinSelectCmd spinSelectCmd = (SpinSelectCmd)cmd;
		
		Game.game.spinSelected(spinSelectCmd);
	}
	
	private void OnSelectHoleCmd(DataClass cmd)
	{
		SelectHoleCmd selectHoleCmd = (SelectHoleCmd)cmd;
		
		Game.game.holeSelected(selectHoleCmd);
	}
	
	private void OnHitCmd(DataClass cmd)
	{
		HitCmd hitCmd = (HitCmd)cmd;
		Game.game.receiveHit(hitCmd);
	}
	
	private void OnEndTurnCmd(DataClass cmd)
	{
		EndTurnCmd endTurnCmd = (EndTurnCmd)cmd;
		Game.game.endTurn(endTurnCmd);
	}
	
	private void OnLoginCmdIn(DataClass cmd)
	{
		LoginCmdIn loginCmdIn = (LoginCmdIn)cmd;
		
		if (loginCmdIn.error_code == 2) {
			FacebookUtils.GetFacebookInfo ();
			return;
		} else if (loginCmdIn.error_code != 0) {
			Log.p("Login error. Error Code=>" + loginCmdIn.error_code.ToString());
			return;
		}


		//if Login with device ID or invited a friend or started a challenge
		if(loginCmdIn.userData.userId.Substring(0,1) == "-")
		{
			DataManager.instance.isGuest = true;
			if(StorageUtil.ReadUserId() != loginCmdIn.userData.userId)
			{
				StorageUtil.WriteUserId(loginCmdIn.userData.userId);
			}
		}
		else
		{
			DataManager.instance.isGuest = false;
		}


		SettingsManager.settings = loginCmdIn.userData.config;

		Localization.language = loginCmdIn.userData.config.language == "tr_TR" ? "Türkçe":"English";

		DataManager.instance.SetRooms (loginCmdIn.rooms);
		DataManager.instance.myUserData = loginCmdIn.userData;
		DataManager.instance.availRoomIndex = DataManager.instance.GetRoomIndex(loginCmdIn.availRoom);
		DataManager.instance.setFriends (loginCmdIn.friends,loginCmdIn.notInstalled);

		DataManager.instance.boosterPackets = loginCmdIn.gameItems.boosterPackets;
		DataManager.instance.cues = loginCmdIn.gameItems.cues;
		DataManager.instance.userBoosters = loginCmdIn.gameItems.userBoosters;
		DataManager.instance.SetUserCues (loginCmdIn.gameItems.userCues);
		DisplayManager.instance.ShowLobby ();
		DataManager.instance.SetSelectedCue (loginCmdIn.gameItems.selectedCue);


		PaymentManager.instance.GetProducts();
		
		StartPingTimer();
		
		
		if(loginCmdIn.dailyBonus != null && loginCmdIn.userData.lastSeen > 0)
		{
			DisplayManager.instance.ShowDailyBonusPopup();
			DisplayManager.instance.dailyBonusPopup.init(loginCmdIn.dailyBonus);
		}

		BIManager.sendKontagentMobileLogin(DataManager.instance.isGuest);
	}
	

	private void OnJoinRoomCmdIn(DataClass cmd)
	{
		JoinRoomCmdIn joinRoomCmdIn = (JoinRoomCmdIn)cmd;
		Send(joinRoomCmdIn, false, true);
	}
	
	
	private void OnFriendRequestCmdIn(DataClass cmd)
	{
		if(SettingsManager.settings.friendRequest)
		{
			FriendRequestCmdIn friendRequestCmdIn = (FriendRequestCmdIn)cmd;
			DisplayManager.instance.ShowFriendRequestPopup(friendRequestCmdIn.user , "fRequest" ,false);
		}
	}
	
	private void OnFriendRespondCmdIn(DataClass cmd)
	{
		FriendRespondCmdIn friendRespondCmdIn = (FriendRespondCmdIn)cmd;
		DisplayManager.instance.ShowFriendRequestPopup(friendRespondCmdIn.user , "fResponse", friendRespondCmdIn.result);
		
		if(friendRespondCmdIn.result)
		{
			DataManager.instance.addFriend(friendRespondCmdIn.user);
			
			if(DisplayManager.instance.playWithFriendsPopup != null)
			{
				DisplayManager.instance.playWithFriendsPopup.refreshList();
			}
		}
		
	}
	
	private void OnFriendDeleteCmdIn(DataClass cmd)
	{
		FriendDeleteCmdIn friendDeleteCmdIn = (FriendDeleteCmdIn)cmd;
		if (friendDeleteCmdIn.error_code == 0) {
			DataManager.instance.removeFriend (friendDeleteCmdIn.userId);
			if (DisplayManager.instance.playWithFriendsPopup != null) {
				DisplayManager.instance.playWithFriendsPopup.refreshList ();
			}
		}
	}
	
	
	private void OnUserInfoCmdIn(DataClass cmd)
	{
		UserInfoCmdIn userInfoCmdIn = (UserInfoCmdIn)cmd;
		
		if(userInfoCmdIn.error_code == 0)
		{
			DisplayManager.instance.ShowProfilePopup(userInfoCmdIn.user);
		}
	}

	//once set off, repeats indefinetly
	void StartPingTimer()
	{
		InvokeRepeating("OnPingTimerTick",pingTimerLatency,pingTimerLatency);
	}
	
	//stopping the timer
	void StopPingTimer()
	{
		CancelInvoke("OnPingTimerTick");
	}
	
	//in every pingTimerLatency seconds, sends a ping cmd
	void OnPingTimerTick()
	{
		long timestamp = DataManager.GetTimeStampInMiliseconds();
		
		PingManager.OnSendPing( timestamp );
		 Send(new PingCmd(timestamp));
	}
	
	
	public void StartCommandTimer()
	{
		Invoke("onCommandTimerTick", 5);
	}
	
	
	public void StopCommandTimer()
	{
		CancelInvoke("onCommandTimerTick");
	}
	
	public void onCommandTimerTick()
	{
		Send(new QuickPlayCmdOut(DisplayManager.instance.lobby.currentRoomData.roomId));
		Invoke("onCommandTimerTick", 5);
		
	}
	
	
	
	private static Thread lastSendThread;
	
	public static void Send (DataClass command, bool encrypted = false, bool compressed = false)
	{
		if(Game.isOfflineGame)
		{
			command = OfflineManager.instance.onRead(command);
		}
		
		if(command != null)
		{
			// Each send thread waits for the one before it, so commands reach the server in the order sent.
			Thread previous = lastSendThread;
			Thread t = new Thread(new ThreadStart(() => { if(previous != null) previous.Join(); previous = null; SendThread(command,encrypted,compressed); return; } )); 
			lastSendThread = t;
			t.Start();
		}
		return;
	}
	
	public static void SendThread (DataClass command, bool encrypted = false, bool compressed = false)
	{
		StringBuilder commandStringBuilder = new StringBuilder();
		JsonWriter jsonWriter = new JsonWriter(commandStringBuilder, JSONConverters.jsonWriterSettings);
		jsonWriter.Write(command);
		string commandJsonString = commandStringBuilder.ToString();
		
		
		commandStringBuilder = new StringBuilder();
		jsonWriter = new JsonWriter(commandStringBuilder);
		DataPackage dataPackage = new DataPackage();
		
		dataPackage.command = command.command;
		dataPackage.command_name = command.command_name;
		dataPackage.compressed = compressed;
		dataPackage.encrypted = encrypted;
		if(compressed)
		{
			dataPackage.data = StringUtil.Compress(commandJsonString);
		}
		else
		{
			dataPackage.data = commandJsonString;
		}
		
		
		jsonWriter.Write(dataPackage);
		commandJsonString = commandStringBuilder.ToString();	

		lock (socket) {
			socket.SendData (commandJsonString);
		}
		return;
	}
	
	private void onConnectionComplete()
	{
		isWelcomViewEnable = true;
	}
	
	public void processCommand(CommandObject commandObject)
	{
		commandObject.processFunction = (CommandObject.ProcessFunction) processFunctions[commandObject.commandId];
		
		lock(commandPool)
		{
			commandPool.Add(commandObject);
		}
	}
}
