/*
 * Runs the on-screen table for a match. It looks up the sixteen balls, both cues, the pot holder
 * and six pocket triggers once, replays hits and simulation data, and resets and restores table
 * state on each turn change. A static reference to the first instance backs the static playingCue,
 * which picks the local or the opponent cue depending on whose turn it is. After a hit,
 * checkPlayPhase polls until every ball on the table is asleep and then raises
 * TableStateChangeEvent.
 */
using UnityEngine;

public class Table : TableBase {
	public static PlayPhase playPhase = PlayPhase.NOT_PLAYING;
	private static Table table;
	
	public FreeBall freeBall;
	public CueScript myCue;
    public CueScript opponentCue;
	public UserInteraction userInteractor;
	public PotBallHolder potBalHolder;
	public static BallScript whiteBall;
	
	public bool _playingEnabled = false;
	public bool playingEnabled {
		get{return _playingEnabled;}
		set{
			_playingEnabled = value;
			userInteractor.enabled = value;
		}
	}
	
	private BallScript[] balls = new BallScript[16];
	private HoleTrigger[] holeTriggers = new HoleTrigger[6];
	
	private void Awake(){
		// Only the first instance fills the arrays and sets the static table and whiteBall
		// references.
		if(table == null){
			table = this;
			for(int i = 0; i < 16; i++)
				balls[i] = GameObject.Find ("Ball" + i).gameObject.GetComponent<BallScript>();
			freeBall = balls[0].GetComponentInChildren<FreeBall>();
			whiteBall = balls[0];
			userInteractor = gameObject.GetComponent<UserInteraction>();
			myCue = GameObject.Find("MyCue").GetComponent<CueScript>();
            opponentCue = GameObject.Find("OpponentCue").GetComponent<CueScript>();
			potBalHolder = GameObject.Find("PotBallHolder").GetComponent<PotBallHolder>();
			for(int i = 0; i < 6; ++i){
				holeTriggers[i] = GameObject.Find("HoleTrigger" + i).gameObject.GetComponent<HoleTrigger>();
				holeTriggers[i].addEventListener<CustomEvent>(HoleTrigger.PocketSelectedEvent,callOnLastPocketSelected);
			}
		}
		base.Awake();
	}
	
	public static CueScript playingCue {
		get { return (Game.isMyTurn) ? table.myCue : table.opponentCue; }
	}
	
	private int _selectedPocketId = -1;
	public int selectedPocketId {
		get{return _selectedPocketId;}
		set
		{
			setActiveLastPocketSelection(false);
			// A value of -1 clears every pocket highlight; any other value must be a valid trigger
			// index from 0 to 5.
			if(value>-1)
				holeTriggers[value].setActiveLastPocketSelection(true);
			_selectedPocketId = value;
		}
	}
	
	private void checkPlayPhase(){
		if(playPhase >  PlayPhase.NOT_PLAYING){
			if(AreBallsSleeping()){
				playPhase = PlayPhase.NOT_PLAYING;
				dispatchEvent(new TableStateChangeEvent());	
			}
			else {
				// Polls again until the balls settle; the delay follows Time.timeScale, for
				// example 0.5 at a scale of 1.
				Invoke("checkPlayPhase", Time.timeScale/2);
			}
		}
	}
	
	public void simulateHit(WhiteBallHitData hit, SimulationData simulation){
		if(playPhase != PlayPhase.PLAYING) {
			myCue.gameObject.SetActive(false);
            opponentCue.gameObject.SetActive(false);
		}
		playPhase = PlayPhase.PLAYING;
		
		if(hit != null){
			// Resetting before the hit replaces hitResults and resets per-ball simulation state,
			// so earlier shots do not carry over.
			resetForSimulation();

			whiteBall.GetComponent<WhiteBallScript>().hit(hit);
			Invoke("checkPlayPhase", Time.timeScale);
			SoundManager.instance.playcueHit();
		}
		if(simulation != null){
			// Simulation entries are indexed by ball id, and a null entry leaves that ball
			// untouched.
			for(int i = 0; i < 16; i++){
				if(simulation.Get(i) != null)
					balls[i].simulate(simulation.Get(i));
			}
		}
	}
	
	protected override BallBase[] getBalls(){
		return balls;
	}
	
	public int maxFixedUpdateCount(){
		int max = 0;
		int fixedUpdateCount = 0;
		for(int i = 0; i < 16; ++i){
			fixedUpdateCount = balls[i].FixedUpdateCount;
			if(fixedUpdateCount > max) max = fixedUpdateCount;
		}
		return max;
	}
	
	public void hitStarted(WhiteBallHitData hit){
		freeBall.visible = false;
		playingCue.simulateHit(hit);
	}
	
	public void cueMoved(CueMoveCmd command){
		playingCue.animateRotation(command.angle);
	}
	
	public void whiteBallMoved(WhiteBallMoveCmd command){
		freeBall.animateMove(command.position);
	}
	
	public void turnChange(TurnChangeCmd cmd){
		// Order matters: the reset clears cues, phase and pocket highlight before the pot holder,
		// ball positions, foul and hit type are applied from the command.
		resetForTurnChange ();
		potBalHolder.PotBalls = getBalls(cmd.inBalls);
		ballPositions = cmd.ballPositions;
		handleFaulType(cmd.faulType);
        setHitType(cmd.turnData.hitType);
		playingCue.gameObject.SetActive(true);
		// While a pocket is being chosen, every pocket trigger is highlighted and shooting stays
		// disabled until a pocket is picked.
		if (Game.game.isSelectingPocket) {
			setActiveLastPocketSelection(true);
			playingEnabled = false;
			DisplayManager.instance.ShowMessagePanel(StringConstants.SELECTING_POCKET);
		}
	}
	
	public void reset(){
		resetForTurnChange();
	}
	
	public void resetForTurnChange(){
		freeBall.reset();
		freeBall.visible = false;
		myCue.gameObject.SetActive(false);
        opponentCue.gameObject.SetActive(false);
		playPhase = PlayPhase.NOT_PLAYING;
		Time.timeScale = SimulatorTable.DefaultTimeScale;
		resetForSimulation();
		userInteractor.reset();
		playingCue.GetComponent<CueLine>().reset();
		selectedPocketId = -1;
	}

    private void setHitType(HitType hitType){
        // Only on the local player's turn does the free ball get a hit type; ball-in-hand and
        // opening both go through whiteBallInHand.
        if(Game.isMyTurn)
            switch (hitType){
                case HitType.NORMAL:
                    break;
                case HitType.BALL_HAND:
                    whiteBallInHand(hitType);
                    break;
                case HitType.OPENING:
                    whiteBallInHand(hitType);
                    break;
                case HitType.BALL_SELECT:
                    break;
            }
    }
	
	private void handleFaulType(FaulType faulType){
		switch (faulType){
			case FaulType.WHITE_BALL_IN:
                // A pocketed cue ball is put back on the table and stopped.
                whiteBall.inHole = false;
				freeBall.PlaceBallOnTable();
				whiteBall.Stop();
				break;
			case FaulType.OPENING_BLACK_IN:
			case FaulType.OPENING_WHITE_BLACK_IN:
				break;
		}
	}
	
	private void whiteBallInHand(HitType hitType){
		freeBall.hitType = hitType;
	}
	
	protected override void OnBallInHole(BallInHoleEvet e){
		// Pocketed balls are recorded here only in offline games during a shot, into the
		// EndTurnCmd that resetForSimulation created for that shot.
		if(Game.isOfflineGame && playPhase == PlayPhase.PLAYING){
			hitResults.inBalls.Add(e.data);
		}
	}

    public void useBooster(BoosterType boosterType){
        CueLine cueLine = playingCue.GetComponent<CueLine>();
        switch (boosterType){
            case BoosterType.SPEED_STRIKE:
                playingCue.speedBooster = true;
                break;
            case BoosterType.LONG_TARGET:
                cueLine.boosterExtend = true;
                break;
            case BoosterType.SMART_TARGET:
                cueLine.boosterSmart = true;
                break;
        }
        // The opponent's booster is shown in the table UI, and the sound plays for either side.
        if(!Game.isMyTurn){
            DisplayManager.instance.tableUI.opponentSelectedBooster(boosterType);
        }
        SoundManager.instance.playuseBooster();
    }

	private void callOnLastPocketSelected(CustomEvent e){
		if(Game.isMyTurn == true){
			// The assignment highlights the chosen pocket through selectedPocketId and also sends
			// that id along with the current turn id.
			ConnectionManager.Send(new SelectHoleCmd(selectedPocketId = (int)e.arguments["holeId"], Game.game.TurnData.turnId), false, false);
			Game.game.playingEnabled = true;
		}
	}

	private void setActiveLastPocketSelection(bool active){
		foreach(var trigger in holeTriggers){
			trigger.setActiveLastPocketSelection(active);
		}
	}
	public void changeBallCollisionDetection(CollisionDetectionMode type){
		for(int i = 0; i < 16; ++i){
			balls[i].transform.GetComponent<Rigidbody>().collisionDetectionMode = type;
		}
	}
}
