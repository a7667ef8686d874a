/*
 * Runs a lap race along a spline. Init chains the splits into a loop and listens to their enter
 * events. AddDriver puts each driver on its grid slot, and the countdown coroutine switches the
 * state to Racing. A driver passing from the last split into the first starts a new lap. That lap
 * start feeds the driver's lap timing, the race lap counter, the race start and end times and the
 * finishing order. Update re-ranks the drivers every frame by furthest distance reached.
 */
using FluffyUnderware.Curvy;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class RaceController : MonoBehaviour
{
	[System.Serializable]
	public class RaceControllerEvent : UnityEvent {}

	[System.Serializable]
	public class RaceControllerDriverEvent : UnityEvent<RaceDriver> {}

	[System.Serializable]
	public class RaceControllerCountdownEvent : UnityEvent<int, int> {}

	[Header("Race")]
	public int laps = 3;
	public float splitDistanceThreshold = 10f;
	public float gridDistance = 5f;
	public CurvySpline track;
	public CurvySpline alternativeTrack;
	public RaceTrackSplit[] splits;
	public RaceTrackGridPosition[] gridPositions;
	[Header("Track")]
	[Space(5f)]
	public int direction = 1;
	[Header("Events")]
	[Space(5f)]
	public RaceControllerEvent onInit;
	public RaceControllerCountdownEvent onCountdown;
	public RaceControllerEvent onRaceStart;
	public RaceControllerEvent onRaceEnd;
	public RaceControllerEvent onRaceStartLap;
	public RaceControllerDriverEvent onDriverRaceEnd;
	
	public List<RaceDriver> raceDrivers { get; private set; }
	public RaceDriver playerRaceDriver { get; private set; }
	public RaceState raceState { get; private set; }
	public int currentLap { get; private set; }
	public float raceStartTime { get; private set; }
	public float raceEndTime { get; private set; }
	public float elapsedTime { get; private set; }
	public float raceBestLapTime { get; private set; }
	public Coroutine countdownCoroutine { get; private set; }

	public enum RaceState
	{
		Grid = 0,
		Racing,
		Finish
	}

	private void Awake()
	{
		raceDrivers = new List<RaceDriver>();
		raceState = RaceState.Grid;
		currentLap = 0;
		raceStartTime = 0f;
		raceEndTime = 0f;
		raceBestLapTime = float.MaxValue;
		countdownCoroutine = null;
	}

	public void Update()
	{
		if(raceState == RaceState.Grid)
		{
			// NOP
		}
		else if(raceState == RaceState.Racing || raceState == RaceState.Finish)
		{
			if(raceState == RaceState.Racing)
			{
				elapsedTime = Time.time - raceStartTime;
			}
		}

		if(raceDrivers.Count > 0)
		{
			// Unfinished drivers are numbered after the highest finalPosition already given, in
			// order of distance. Example: if two have finished as 1 and 2, the rest become 3, 4,
			// and so on. If nobody has finished, every finalPosition is 0 and ranks start at 1.
			raceDrivers = raceDrivers.OrderByDescending(d => d.maxDistance).ToList();

			int startPosition = raceDrivers.Max(d => d.finalPosition);
			for(int i = 0; i < raceDrivers.Count; i++)
			{
				if(raceDrivers[i].driverState != RaceDriver.DriverState.Finish)
				{
					startPosition = startPosition + 1;
					raceDrivers[i].position = startPosition;
				}
			}
		}
	}

	public void Init()
	{
		// Splits are chained into a loop in array order, the order the cars pass them, whatever
		// the direction: direction only says which way the race runs along the track spline.
		for(int i = 0; i < splits.Length; i++)
		{
			splits[i].onEnter.AddListener(Splits_OnEnter);
			if(i < splits.Length - 1)
			{
				splits[i].next = splits[i + 1];
			}
			else
			{
				splits[i].next = splits[0];
			}
		}

		onInit.Invoke();
	}

	private void StartNewLap(RaceDriver driver)
	{
		float lapStartTime = Time.time;
		driver.BeginLapTiming(lapStartTime);

		if(currentLap < driver.lap)
		{
			currentLap = driver.lap;
			onRaceStartLap.Invoke();
		}
		
		// A driver's first pass over the first split starts lap 1, so the race clock starts when
		// the leader crosses the line. The race ends when any driver starts lap laps+1; with laps
		// 3, that is starting lap 4.
		if(raceStartTime == 0f && currentLap == 1)
		{
			raceStartTime = driver.lapStartTime;
		}
		else if(raceEndTime == 0f && currentLap - laps == 1)
		{
			raceState = RaceState.Finish;
			raceEndTime = driver.lapStartTime;
			elapsedTime = raceEndTime - raceStartTime;
			onRaceEnd.Invoke();
		}

		if(driver.lap == 1)
		{
			driver.BeginRaceTiming(lapStartTime);
		}
		else if(driver.lap - laps == 1)
		{
			// The first finisher gets 1, because every other finalPosition is still 0; each later
			// finisher gets the next number.
			int lastPosition = raceDrivers.Max(d => d.finalPosition);
			driver.CloseRaceTiming(lapStartTime, lastPosition + 1);
			onDriverRaceEnd.Invoke(driver);
		}
	}

	private void Splits_OnEnter(RaceDriver driver, RaceTrackSplit split)
	{
		if(driver.currentSplit.next == split)
		{
			// Only a pass into the expected next split counts. Skipped or backward splits are
			// ignored, so a lap needs every split in order.
			if(driver.currentSplit == splits[splits.Length - 1] && split == splits[0])
			{
				StartNewLap(driver);
			}

			driver.currentSplit = split;
		}
	}

	public void StartCountdown(int seconds)
	{
		// Runs the countdown for eight one-second steps.
		countdownCoroutine = StartCoroutine(_StartCountdown(8));
	}

	private IEnumerator _StartCountdown(int seconds)
	{
		for (int i = 0; i < seconds; ++i)
		{
			// remaining goes down to 0; with eight steps it reports 7, 6 and so on down to 0.
			onCountdown.Invoke(seconds - (i + 1), seconds);
			if (i < seconds - 1) 
			{
				// No wait follows the last step: StartRace runs in the same frame as the 0 tick,
				// so eight steps last seven seconds.
				yield return new WaitForSeconds(1f);
			}
			else
			{
				StartRace();
			}
		}

		countdownCoroutine = null;
	}

	public void StartRace()
	{
		raceState = RaceState.Racing;
		onRaceStart.Invoke();
	}

	public void AddDriver(RaceDriver raceDriver)
	{
		// gridPosition is 1-based, so slot 1 uses the first grid entry.
		Vector3 position =  MathHelper.YZero(gridPositions[raceDriver.gridPosition - 1].transform.position) + Vector3.up * 0.4f; // dirty fix add a bit y pos to fix rb sleep problem
		Quaternion rotation = gridPositions[raceDriver.gridPosition - 1].transform.rotation;
		raceDriver.SetGridPosition(position, rotation);
		// Starting at the last split makes the first pass into the first split count as the start
		// of lap 1.
		raceDriver.currentSplit = splits[splits.Length - 1];
		raceDrivers.Add(raceDriver);

		if(raceDriver.isPlayer)
		{
			playerRaceDriver = raceDriver;
		}
	}
}
