/*
 * Game controller that hands incoming commands to the table and UI and drives each turn's hit. On
 * a local hit, startHit sends the hit and runs the simulator table, and onSimulationResult plays
 * the result on the visible table and sends it on. Other players get the result through
 * receiveSimulation. When the table raises PlayingStop, an EndTurnCmd is sent. turnState moves
 * from WAITING_ANIMATION to GAME_ANIMATION to WAITING_END along this path, and turnChange replaces
 * it with the incoming turn data.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game : EventDispatcher
{
	public Table table;
	private SimulatorTable simulatorTable;
	private static Game _game = null;
	public static Game game {
		get {
			return _game;
		}
	}
	
	public static bool isOfflineGame = false;
	public int gameId = -1;
	public bool isHalfGame;
	public TableData tableInfo;
	public bool isFriendChallenge;
	
	private TurnData turnData;
	
	private string simulatorId = string.Empty;
	
	private bool firstTime = true;
	
	/// <summary>
	/// Only the first instance becomes Game.game. Real and simulator ball layers are kept from
	/// colliding, so the simulation can run beside the visible table.
	/// </summary>
	private void Awake() {
		table = GameObject.Find("Table").GetComponent<Table>();
		simulatorTable = table.GetComponent<SimulatorTable>();
		
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Balls"), LayerMask.NameToLayer("SimulatorBalls"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Balls"), LayerMask.NameToLayer("SimulatorWhiteBall"), true);		
		
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("WhiteBall"), LayerMask.NameToLayer("SimulatorBalls"), true);
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("WhiteBall"), LayerMask.NameToLayer("SimulatorWhiteBall"), true);
		
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("UserInteraction"), 0, true);
		
		if(game == null) {
			_game = this;
		}
		
		table.addEventListener<TableStateChangeEvent>("PlayingStop", onTablePlayingStopped);
		
		Input.simulateMouseWithTouches = true;
	}
	
	public bool playingEnabled {
		get {
			return table.playingEnabled;
		}
		set {
			// Enabling is refused while a pocket still has to be chosen; disabling always goes
			// through.
			if(value && isSelectingPocket) {
				return;
			}
			DisplayManager.instance.tableUI.playingEnabled = value;
			table.playingEnabled = value;
			
		}
	}
	
	public PotBallHolder potBallHolder {
		get {
			return table.potBalHolder;
		}
	}
	
	public TurnData TurnData {
		get {
			return turnData;
		}
	}
	
	public bool isSelectingPocket {
		get {
			// True only outside friend challenges, under BLACK_HOLE rules, with no pocket chosen
			// (id below 0) and every ball of the player's group potted.
			return (!isFriendChallenge) && DisplayManager.instance.lobby.currentRoomData.rules == RuleType.BLACK_HOLE && table.selectedPocketId < 0 && game.isOnlyBlackBallRemained();
		}
	}
	
	/// <summary>
	/// A room id of -1 marks a friend challenge.
	/// </summary>
	public void init(JoinTableCmdIn cmd) {
		reset();
		tableInfo = cmd.tableInfo;
		gameId = -1;
		isFriendChallenge = cmd.roomId == -1;
		table.myCue.ChangeCueSprite(DataManager.instance.selectedCue.cueId);
	}
	
	public void reset() {
		table.playingEnabled = false;
		table.reset();
		DisplayManager.instance.tableUI.reset();
		turnData = null;
	}
	
	public void turnChange(TurnChangeCmd cmd) {
		if(turnData != null && turnData.turnState == TurnState.GAME_ANIMATION) {
			Log.w("Game End Command not sent:" + table);
		}
		
		// Positions are compared only from the second turn on, against the previous turn's table.
		if(turnData != null) {
			compareBallPositionsForDebug(cmd);
		}
		
		if(DataManager.instance.myUserData.lastSeen == 0) {
			Invoke("checkTutorial", 1.0f);
		}
		
		// A null turnData marks the first turn of the game, so the start sound plays once.
		if(this.turnData == null) {
			SoundManager.instance.playgameStart();
		}
		this.turnData = cmd.turnData;
		this.gameId = cmd.gameId;
		
		table.turnChange(cmd);
		
		BallsPanel ballPanel = DisplayManager.instance.tableUI.ballPanel;
		// The panel follows the first listed player's group. The message index is the group value
		// plus 1, which shifts -1..1 onto 0..2.
		if(firstPlayerBallType != ballPanel.ballType) {
			ballPanel.ballType = firstPlayerBallType;
			
			showMessage(StringConstants.BALL_TYPE_SELECTED_MESSAGE, StringConstants.BALL_TYPES[(int)myBallType + 1]);
		}
		
		if(ballPanel.ballType != BallType.NONE) {
			ballPanel.updateBalls(cmd.inBalls);
		}
		
		// Joining a started game mid-turn marks it as a half game and skips timers, input and
		// fault messages for this turn.
		if(this.tableInfo.tableState == TableState.GAME_STARTED && cmd.turnData.turnState != TurnState.INITIAL) {
			showMessage(StringConstants.JOINED_HALF_GAME);
			this.tableInfo.tableState = TableState.HALF_GAME_STARTED;
			this.isHalfGame = true;
		} else {
			
			playingProfile.startTimer(this.turnData.turnRemainingTime);
			
			playingEnabled = isMyTurn;

			DisplayManager.instance.tableUI.spinInteraction.reset();
			
			turnData.hitToBlack = isOnlyBlackBallRemained();
			
			handleGameMessages(cmd);
			
			isHalfGame = false;
		} 
		
		SoundManager.instance.playturnChange();
	}	

	void checkTutorial() {
		if(Game.isMyTurn && !Game.isOfflineGame) {
			DisplayManager.instance.ShowTutorialPanel();
		} else {
			DisplayManager.instance.HideTutorialPanel();
		}
	}
	
	void compareBallPositionsForDebug(TurnChangeCmd cmd) {
		if(cmd.turnData.hitType == HitType.OPENING || game.isHalfGame) {//simulation differences may occur due to racking
			return;
		}
		// Differences over 0.5 on x or z are logged. A white ball missing after WHITE_BALL_IN is
		// expected and is not reported.
		List<BallPositionData> missmatch = new List<BallPositionData>();
		BallPositionData serverPosition;
		string diff = string.Empty;
		foreach(BallPositionData ball in table.ballPositions) {
			serverPosition = cmd.ballPositions.Find(
				delegate (BallPositionData b) {
					return b.ballId == ball.ballId;
				}
			);
			if(serverPosition == null) {
				if(!(ball.ballId == 0 && cmd.faulType == FaulType.WHITE_BALL_IN)) {
					Log.w("compareBallPositionsForDebug: Ball not on table for simulation:"+ball);
				}
			} else if(Mathf.Abs(serverPosition.x - ball.x) > 0.5f || Mathf.Abs(serverPosition.z - ball.z) > 0.5f) {
				diff += "\n"+ball+" "+serverPosition;
			}
		}
		if(diff != string.Empty) {
			Log.w(diff);
		}
	}
	
	/// <summary>
	/// Cue, white ball and spin updates from commands are applied only while it is another player's
	/// turn.
	/// </summary>
	public void cueMoved(CueMoveCmd command) {
		if(!isMyTurn) {
			table.cueMoved(command);
		}
	}
	
	public void whiteBallMoved(WhiteBallMoveCmd command) {
		if(!isMyTurn) {
			table.whiteBallMoved(command);
		}
	}
	
	public void spinSelected(SpinSelectCmd command) {
		if(!isMyTurn) {
			DisplayManager.instance.tableUI.spinInteraction.Spin = command.spin;
		}
	}
	
	public void holeSelected(SelectHoleCmd command) {
		table.selectedPocketId = command.holeId;
	}
	
	public void receiveHit(HitCmd message) {
		this.turnData.turnState = TurnState.WAITING_ANIMATION;
	}
	
	public void endTurn(EndTurnCmd command) {
		
	}
	
	public void gameEnd(GameEndCmdIn command) {
		playingProfile.stopTimer();
		playingEnabled = false;
	}
	
	/// <summary>
	/// A PLAYING table restarts the game with the start popup and both current players; any other
	/// state is passed to the end popup.
	/// </summary>
	public void playAgain(PlayAgainCommandIn command) {
		if(command.table.tableState == TableState.PLAYING) {
			reset();
			this.tableInfo = command.table;
			DisplayManager.instance.HideGameEndPopup();
			DisplayManager.instance.ShowGameStartPopup();
			DisplayManager.instance.gameStartPopup.init(new UserData[] {
				DisplayManager.instance.tableUI.players[0].userData, 
				DisplayManager.instance.tableUI.players[1].userData});
			DisplayManager.instance.gameStartPopup.SetCloseTimer(command.table.time);
		} else {
			DisplayManager.instance.gameEndPopup.userPlayAgain(command);
		}
	}
	
	public void leaveTable(LeaveTableCommandIn command) {
		DisplayManager.instance.tableUI.getProfile(command.uid).IsInGame = false;
		if(DisplayManager.instance.gameEndPopup != null) {
			DisplayManager.instance.gameEndPopup.userLeftTable(command.uid);
		}
	}
	
	public void useBooster(UseBoosterCmdIn command) {
		if(command.error_code == 0) {
			table.useBooster(command.boosterId);
		}
	}
	
	public void receiveSimulation(TableSimulationCmdIn message) {
		if(message.error_code > 0) {
			Log.w("Simulation Command error:"+message.error_code);
			return;
		}
		// Read as (no simulation and my turn) or half game, so half-game clients ignore every
		// simulation.
		if(message.simulation == null && isMyTurn || isHalfGame) {
            return;
        }
		
		// A message that carries a hit starts the animation and stops the timer before the frames
		// are played.
		if(message.hit != null) {
			table.hitStarted(message.hit);
			turnData.turnState = TurnState.GAME_ANIMATION;
			playingProfile.stopTimer();
		}
		
		Time.timeScale = SimulatorTable.ReceiverSimulatorTimeScale;
	    table.simulateHit(message.hit, message.simulation);
    }
	
	public static bool isMyTurn {
		get {
			// Always true offline; otherwise false until the first turnData arrives.
			return (game.turnData != null && game.turnData.userId == DataManager.instance.myUserData.userId) || isOfflineGame;
		}
	}
	
	public static PlayerProfile playingProfile {
		get {
			return DisplayManager.instance.tableUI.getProfile(game.turnData.userId);
		}
	}
	
	/// <summary>
	/// Uses the turn's group if player 0 is on turn, and the reverse group otherwise.
	/// </summary>
	public BallType firstPlayerBallType {
		get {
			return DisplayManager.instance.tableUI.players[0].userId == turnData.userId ? turnData.ballType : turnData.reverseBallType;
		}
	}
	
	public BallType myBallType {
		get {
			return isMyTurn ? turnData.ballType : turnData.reverseBallType;
		}
	}

	public void startHit(UserInteractionEvent e = null) {
		this.playingEnabled = false;
		
		ConnectionManager.Send(new HitCmd(this.turnData.turnId, Table.whiteBall.transform.position));
		
		WhiteBallHitData hitData = new WhiteBallHitData(Table.playingCue);
		hitData.spin = DisplayManager.instance.tableUI.spinInteraction.Spin;
		// Recording this user as the simulator is what lets onSimulationResult forward results to
		// the server.
		this.simulatorId = DataManager.instance.myUserData.userId;

		// Offline there is no simulator table, so the result callback is called at once with a
		// null simulation.
		if(isOfflineGame) {
			turnData.turnState = TurnState.WAITING_ANIMATION;
			table.freeBall.visible = false;
			onSimulationResult(hitData, null, true);
		} else {
			turnData.turnState = TurnState.WAITING_ANIMATION;
			simulatorTable.synchroniseBallStatesWith(table);
			table.hitStarted(hitData);
			// The simulator is synced to the visible table before the hit, so both start from the
			// same positions.
			simulatorTable.startSimulation(hitData, onSimulationResult);
		}
		//stopping timer of remote player in offline game to keep him wait for a while also
		playingProfile.stopTimer();
	}
	
	private void onSimulationResult(WhiteBallHitData simulationHit, SimulationData simulation, bool simulationEnd) {
		Time.timeScale = SimulatorTable.SenderSimulatorTimeScale;
		table.simulateHit(simulationHit, simulation);
		if(simulatorId == DataManager.instance.myUserData.userId) {
			ConnectionManager.Send(new TableSimulationCmdOut(simulationHit, simulation), false, true);
		}
		// Only a turn that is still waiting is advanced.
		if(turnData.turnState == TurnState.WAITING_ANIMATION) {
			turnData.turnState = TurnState.GAME_ANIMATION;
		}
	}
	
	private void onTablePlayingStopped(TableStateChangeEvent e) {
		EndTurnCmd turnEndCmd = new EndTurnCmd();
		// Other players send an empty EndTurnCmd. The player on turn sends results from the
		// visible table when offline, or from the simulator table when online.
		if(isMyTurn) {
			if(isOfflineGame) {
				table.setHitResults();
				turnEndCmd = table.hitResults;
			} else {
				turnEndCmd = simulatorTable.hitResults;
			}
		}
		turnEndCmd.turnId = turnData.turnId;
		ConnectionManager.Send(turnEndCmd);
		
		turnData.turnState = TurnState.WAITING_END;
	}
	
	public bool isOnlyBlackBallRemained() {
		if(turnData.ballType != BallType.NONE) {
			// For a group other than FLAT, the loop checks ids 9 to 15. With no group yet, the
			// method returns false.
			int start = turnData.ballType == BallType.FLAT ? 1 : 9;//0 is White, 8 is black, there is 7 balls of same type
			int end = start + 7;
			for(int i = start; i < end; i++) {
				if(!table.Balls[i].inHole) {
					return false;
				}
			}
			return true;
		}
		return false;
	}
	
	private void handleGameMessages(TurnChangeCmd cmd) {
		if(cmd.faulType != FaulType.NO_FAUL && !isOfflineGame) {
			string fault = StringConstants.FAUL_TYPE_MESSAGES[(int) cmd.faulType];
			string turnProfileName = playingProfile.nameText.text;
			// The opponent is the first profile whose userId differs from the player on turn.
			string opponentName = DisplayManager.instance.tableUI.players.Find(
				delegate (PlayerProfile profile) {
					return profile.userId != cmd.turnData.userId;
				}).nameText.text;
			switch(cmd.faulType)
			{
			case FaulType.NO_HIT_BALL:
					showMessage(fault, turnProfileName);
				break;
			case FaulType.WHITE_BALL_IN:
					showMessage(fault, opponentName, turnProfileName);
				break;
			case FaulType.NO_HIT_BAND:
					showMessage(fault, turnProfileName);
				break;
			case FaulType.HIT_WRONG_BALL:
					// The wrong-ball message names the other group's label: index 2 for FLAT and 0
					// otherwise.
					showMessage(fault, 
								opponentName,
								cmd.turnData.ballType == BallType.FLAT ? StringConstants.BALL_TYPES[2] : StringConstants.BALL_TYPES[0],
								turnProfileName);
				break;
			case FaulType.OPENING_NOT_4_BAND:
					showMessage(fault, opponentName, turnProfileName);
				break;
			case FaulType.OPENING_BLACK_IN:
					showMessage(fault, turnProfileName);
				break;
			case FaulType.OPENING_WHITE_BLACK_IN:
					showMessage(fault, opponentName, turnProfileName);
				break;
			case FaulType.HIT_BLACK_BALL:
					showMessage(fault, opponentName, turnProfileName);
				break;
			}
		}
	}
	
	public void showMessage(string message, object arg0 = null, object arg1 = null, object arg2 = null) {
		// Arguments not used by the format string are ignored.
		DisplayManager.instance.ShowMessagePanel(string.Format(message, arg0, arg1, arg2));
	}
}
