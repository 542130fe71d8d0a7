/*
 * Runs a shot on sixteen simulator balls and passes their recorded movements to a callback in
 * batches. startSimulation resets the balls, hits the white ball at 1.5× speed and schedules
 * sendSimulationResults. The first batch returns play to normal speed and carries the hit, and
 * later batches arrive every second with a null hit. When all balls sleep, simulationEnded marks
 * play over, computes hit results and sends the last batch with simulationEnd true.
 * simulationPhase is static and gates every BallScriptSimulator's FixedUpdate.
 */
using UnityEngine;

public enum SimulationPhase
{
	NOT_PLAYING,
	FAST_PLAYING,
	NORMAL_PLAYING
}

public class SimulatorTable : TableBase
{
	public delegate void OnSimulationResult(WhiteBallHitData hit, SimulationData simulations, bool simulationEnd);
		
	public static float DefaultTimeScale = 1f;
	public static float FastTimeScale = 1.5f;
	public static float FastSimulationPlayTime = 1f;
	public static float SenderSimulatorTimeScale = 1.4f;
	public static float ReceiverSimulatorTimeScale = 1.5f;
	
	public static SimulationPhase simulationPhase;
	
	BallScriptSimulator[] simulatorBalls = new BallScriptSimulator[16];
	
	WhiteBallHitData hit;
	OnSimulationResult onSimulationResult;
	
	SimulationStepHelper simulationHelper;
	
	void Awake()
	{	
		// for simulator
		for (int i = 0; i < 16; i++)
			simulatorBalls[i] = GameObject.Find("SBall" + i).gameObject.GetComponent<BallScriptSimulator>();
				
		simulationHelper = gameObject.GetComponent<SimulationStepHelper>();
		
		base.Awake();
	}
	
	protected override BallBase[] getBalls()
	{
		return simulatorBalls;
	}
	
	public void startSimulation(WhiteBallHitData simulationHit, OnSimulationResult _onSimulationResult)
	{
		this.hit = simulationHit;
		this.onSimulationResult = _onSimulationResult;
		
		// reset balls
		resetForSimulation();
		
		// set simulation
		simulationPhase = SimulationPhase.FAST_PLAYING;				
		
		simulationHelper.startHit(simulationHit);
		simulatorBalls[0].GetComponent<WhiteBallScript>().hit(hit);
		
		// set time scale to fast forward
		Time.timeScale = FastTimeScale;
		
		// Invoke counts scaled time, so 1 × 1.5 = 1.5 scaled seconds comes to about one real
		// second.
		Invoke("sendSimulationResults", FastSimulationPlayTime * Time.timeScale);
	}
	
	public override void resetForSimulation()
	{
		base.resetForSimulation();
		simulationPhase = SimulationPhase.NOT_PLAYING;
	}
	
	// time scale correcter
	public static float realTime()
	{
		// Example: Time.time of 3 at a scale of 1.5 gives 2.
		return Time.time / Time.timeScale;
	}
	
	void sendSimulationResults()
	{
		if (simulationPhase != SimulationPhase.NOT_PLAYING)
		{
			WhiteBallHitData outHit = null;
			// On the first call after startSimulation the scale is still FastTimeScale, so only
			// that batch carries the hit; later batches pass null.
			if (Time.timeScale == FastTimeScale)
			{
				Time.timeScale = DefaultTimeScale;
				simulationPhase = SimulationPhase.NORMAL_PLAYING;
				outHit = hit;
			}
			
			SimulationData simulations = new SimulationData();
			// dispatch each movements to client
			foreach (BallScriptSimulator sb in simulatorBalls)
			{
				simulations.Add(sb.Movements);
				// Clearing after each collection means every batch holds only the states recorded
				// since the previous one.
				sb.clearMovements();
			}
			
			if (AreBallsSleeping())
			{
				simulationEnded(outHit, simulations);
			}
			else
			{
				// Intermediate empty batches are not delivered, but polling still continues every
				// second.
				if (!simulations.IsEmpty())
					onSimulationResult(outHit, simulations, false);
				Invoke("sendSimulationResults", 1f);
			}
		}
	}
	
	protected override void OnBallInHole(BallInHoleEvet e)
	{
		// for simulation
		if (simulationPhase != SimulationPhase.NOT_PLAYING)
		{
			// Pocketed balls are collected only while a simulation is running.
			hitResults.inBalls.Add(e.data);
		}
	}
	
	private void simulationEnded(WhiteBallHitData hit, SimulationData simulations)
	{
		simulationPhase = SimulationPhase.NOT_PLAYING;

		setHitResults();

		// The final callback with simulationEnd true is made only when the last batch holds
		// movements.
		if (!simulations.IsEmpty())
		{
			onSimulationResult(hit, simulations, true);
		}
	}
}
