/*
 * Runs a single-player practice game by building commands locally and passing them to
 * ConnectionManager.processCommand. PlayOffline sets the offline flag, builds a table with a
 * placeholder opponent and opens the first turn. onRead consumes the listed command types and
 * turns each HIT into a new turn. Pocketed ids accumulate until fifteen, which resets the table.
 * StopOfflinePlay clears the flag and the instance, then sends a QuickPlayRemoveCmdOut.
 */
using System.Collections.Generic;

public class OfflineManager
{
    public static OfflineManager instance = null;

    public static void PlayOffline()
    {
        // A second call while offline is ignored, so the running session's state is not rebuilt.
        if (Game.isOfflineGame)
            return;
        Game.isOfflineGame = true;
        instance = new OfflineManager();
        // instance must be set first, because reset calls changeTurn through the static field.
        instance.reset();
        DisplayManager.instance.ShowMessagePanel(Localization.Get("Table.Message.TUTORIAL"));
    }

    public static void StopOfflinePlay()
    {
        Game.isOfflineGame = false;
        instance = null;
        ConnectionManager.instance.StopCommandTimer();
        ConnectionManager.Send(new QuickPlayRemoveCmdOut(), false, false);
    }

    public DataClass onRead(DataClass command)
    {
        // Returns null for the listed command types, which are consumed here, and returns any
        // other command unchanged.
        DataClass result = null;
        switch (command.command)
        {
            case Commands.USER_INIT:
                break;

            case Commands.USER_READY:
                break;

            case Commands.HIT:
                OnEndTurnCmd(command);
                break;

            case Commands.TURN_CHANGE:
                break;

            case Commands.ROOM_LIST_UPDATE:
                break;

            case Commands.ROOM_JOIN:
                break;

            case Commands.HIT_ERROR:

                break;

            default:
                result = command;
                break;
        }
        return result;
    }

    void reset()
    {
        createTable();
        turnId = 0;
        inBalls = new List<int>();
        instance.changeTurn(HitType.OPENING, FaulType.NO_FAUL);
    }

    void OnEndTurnCmd(DataClass cmd)
    {
        EndTurnCmd endTurnCmd = (EndTurnCmd)cmd;
        HitType hitType = HitType.NORMAL;
        FaulType faulType = FaulType.NO_FAUL;
        for (int i = 0; i < endTurnCmd.inBalls.Count; i++)
        {
            // Id 0 is skipped, so only other ids count toward the limit of fifteen.
            if (endTurnCmd.inBalls[i].ballId != 0)
            {
                inBalls.Add(endTurnCmd.inBalls[i].ballId);
            }
        }

        // At fifteen or more, reset builds a new table, sets turnId to 0, clears the list and
        // sends the opening turn. No turn change is sent for this hit.
        if (inBalls.Count >= 15)
        {
            reset();
            return;
        }

        // Only a WHITE_BALL_IN foul gives ball in hand, and any other foul type is sent as a
        // normal hit with no foul.
        if (endTurnCmd.faulType == (int)FaulType.WHITE_BALL_IN)
        {
            hitType = HitType.BALL_HAND;
            faulType = FaulType.WHITE_BALL_IN;
        }
        else
        {
            hitType = HitType.NORMAL;
            faulType = FaulType.NO_FAUL;
        }

        changeTurn(hitType, faulType, endTurnCmd.ballPositions);
    }

    List<int> inBalls;
    int turnId = 0;
    void changeTurn(HitType hitType, FaulType faulType, List<BallPositionData> ballPositions=null)
    {
        // turnId rises by one per turn, and reset sets it to 0, so the opening turn is 1.
        turnId++;
        TurnChangeCmd cmd = new TurnChangeCmd();
        cmd.turnData = new TurnData();
        // Every turn goes to the local user, with remaining time 0 and ball type not selected.
        cmd.turnData.userId = DataManager.instance.myUserData.userId;
        cmd.turnData.turnRemainingTime = 0;
        cmd.turnData.turnState = TurnState.WAITING_HIT;
        cmd.turnData.hitType = hitType;
        cmd.turnData.turnId = turnId;
        cmd.turnData.ballType = BallType.NOT_SELECTED;
        cmd.faulType = faulType;
        // ToArray sends a copy, so later additions to inBalls do not change a command already
        // sent.
        cmd.inBalls = inBalls.ToArray();
        if(ballPositions != null)
        {
            cmd.ballPositions = ballPositions;
        }
        else
        {
            // With no positions given, the fixed layout below is used: id 0 at (-6, 0) and ids 1
            // to 15 at the listed coordinates.
            cmd.ballPositions = new List<BallPositionData>();
            cmd.ballPositions.Add(new BallPositionData(0, -6f,0f));
            cmd.ballPositions.Add(new BallPositionData(1, 7.650009f, 0.981769f));
            cmd.ballPositions.Add(new BallPositionData(2, 7.100006f, 0.6545126f));
            cmd.ballPositions.Add(new BallPositionData(3, 8.200012f, 1.309025f));
            cmd.ballPositions.Add(new BallPositionData(4, 8.200012f, -0.6545126f));
            cmd.ballPositions.Add(new BallPositionData(5, 8.200012f, 0f));
            cmd.ballPositions.Add(new BallPositionData(6, 6.550003f, 0.3272563f));
            cmd.ballPositions.Add(new BallPositionData(7, 7.650009f, -0.3272563f));
            cmd.ballPositions.Add(new BallPositionData(8, 7.100006f, 0f));
            cmd.ballPositions.Add(new BallPositionData(9, 6f, 0f));
            cmd.ballPositions.Add(new BallPositionData(10, 7.650009f, -0.981769f));
            cmd.ballPositions.Add(new BallPositionData(11, 8.200012f, -1.309025f));
            cmd.ballPositions.Add(new BallPositionData(12, 7.650009f, 0.3272563f));
            cmd.ballPositions.Add(new BallPositionData(13, 6.550003f, -0.3272563f));
            cmd.ballPositions.Add(new BallPositionData(14, 8.200012f, 0.6545126f));
            cmd.ballPositions.Add(new BallPositionData(15, 7.100006f, -0.6545126f));
        }
        processCommand(cmd);
    }

    void createTable()
    {
        JoinTableCmdIn joinTableCmd = new JoinTableCmdIn();
        joinTableCmd.tableInfo = new TableData();
        joinTableCmd.tableInfo.bet = DisplayManager.instance.lobby.currentRoomData.bet;
        joinTableCmd.tableInfo.tableId = joinTableCmd.tableInfo.time = 0;
        // The second seat is a placeholder user with id "2", named with the localized waiting
        // text.
        joinTableCmd.players = new UserData[2] { DataManager.instance.myUserData, new UserData() };
        joinTableCmd.players[1].userId = "2";
        joinTableCmd.players[1].userName = Localization.Get("PlayerProfile.Waiting");
        joinTableCmd.roomId = DisplayManager.instance.lobby.currentRoomData.roomId;
        joinTableCmd.scores = new ScoreData[2] { new ScoreData(), new ScoreData() };
        joinTableCmd.scores[0].userId = "1";
        joinTableCmd.scores[0].score = joinTableCmd.scores[1].score = 0;
        joinTableCmd.scores[1].userId = "2";
        processCommand(joinTableCmd);
    }

    public void processCommand(DataClass cmd)
    {
        // Wraps the command in a CommandObject keyed by its command code and hands it to
        // ConnectionManager.processCommand without sending anything.
        CommandObject commandObject = new CommandObject(cmd.command);
        commandObject.dataclass = cmd;
        ConnectionManager.instance.processCommand(commandObject);
    }
}
