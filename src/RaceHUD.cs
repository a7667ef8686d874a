/*
 * Heads-up display for one race. SetRaceController must run before the first Update: it stores the
 * controller and the player driver, fills the starting texts, and subscribes to the countdown,
 * start, lap and end events. Each frame it refreshes the race clock and the running lap time, and
 * rewrites the position and lap texts only when they change. While enabled it hides the
 * hideControls objects, and it restores their earlier active states when disabled.
 */
using I2.Loc;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Race H.U.D.
/// </summary>
public class RaceHUD : MonoBehaviour 
{
	public Text raceLapsText, 
		raceElapsedLapsText, 
		raceTimeText, 
		playerPositionText, 
		lapTimeText, 
		playerElapsedLapsText,
		messageText,
		finalRewardText;
	public RectTransform[] hideControls;

	private RaceController raceController;
	private RaceDriver playerRaceDriver;
	private int lastPlayerPosition;
	private int lastPlayerLap;
	private bool showingLapTimeResult;

	private bool[] defaultStateHideControls;
	private string lapInitial;

	private void OnEnable()
	{
		if(defaultStateHideControls == null)
		{
			defaultStateHideControls = new bool[hideControls.Length];
		}

		for(int i = 0; i < hideControls.Length; i++)
		{
			// States are captured again on every enable, just before hiding, so OnDisable restores
			// whatever was showing last.
			defaultStateHideControls[i] = hideControls[i].gameObject.activeSelf;
			GameObjectHelper.Activate(hideControls[i], false);
		}

		GameObjectHelper.Activate(finalRewardText, false);

		// First sibling draws the HUD behind the other UI under the same parent.
		this.gameObject.transform.SetAsFirstSibling();
	}

	private void OnDisable()
	{
		if(defaultStateHideControls == null)
		{
			defaultStateHideControls = new bool[hideControls.Length];
		}
		
		for(int i = 0; i < hideControls.Length; i++)
		{
			GameObjectHelper.Activate(hideControls[i], defaultStateHideControls[i]);
		}
	}

	private void Update()
	{
		if(lastPlayerPosition != playerRaceDriver.position)
		{
			if(playerRaceDriver.driverState != RaceDriver.DriverState.Finish)
			{
				// D2 pads to two digits: position 3 shows as "P03".
				playerPositionText.text = string.Format("P{0:D2}", playerRaceDriver.position);
			}
			else
			{
				// After finishing, the fixed finalPosition is shown.
				playerPositionText.text = string.Format("P{0:D2}", playerRaceDriver.finalPosition);
			}

			lastPlayerPosition = playerRaceDriver.position;
		}

		// elapsedTime stops advancing once the race leaves Racing, so the clock freezes at the
		// race end.
		raceTimeText.text = string.Format("T{0}", CommonHelper.GetFormattedTimeInMinutes(raceController.elapsedTime));
		if(!showingLapTimeResult)
		{
			// Suppressed while a lap result is on screen, so the result is not overwritten.
			lapTimeText.text = CommonHelper.GetFormattedTimeInMinutes(playerRaceDriver.lapTime);
		}

		// Each lap closed after the race start (lap 1) shows its time for a while.
		if(lastPlayerLap != playerRaceDriver.lap)
		{
			playerElapsedLapsText.text = string.Format("|{0}{1:D2}", lapInitial, playerRaceDriver.lap);
			if(playerRaceDriver.lap > 1)
			{
				StartCoroutine(ShowLapTimeResult());
			}
			lastPlayerLap = playerRaceDriver.lap;
		}
	}

	public void SetRaceController(RaceController raceController, RaceDriver playerRaceDriver)
	{
		this.raceController = raceController;
		lapInitial = LocalizationHelper.GetTermTranslation("LAP_INITIAL", Localize.TermModification.ToUpper);
		// int.MaxValue laps is shown as "|--" rather than a number.
		raceLapsText.text = raceController.laps != int.MaxValue ?  string.Format("|{0:D2}", raceController.laps) : "|--";
		raceElapsedLapsText.text = lapInitial + "00";
		raceTimeText.text = CommonHelper.GetFormattedTimeInMinutes(0f);
		
		playerPositionText.text = "P00";
		lapTimeText.text = CommonHelper.GetFormattedTimeInMinutes(0f);

		playerPositionText.text = string.Format("P{0:D2}", playerRaceDriver.gridPosition + 1);
		playerElapsedLapsText.text = string.Format("|{0}{1:D2}", lapInitial, playerRaceDriver.lap);
		lastPlayerPosition = playerRaceDriver.gridPosition + 1;
		lastPlayerLap = playerRaceDriver.lap;
		this.playerRaceDriver = playerRaceDriver;

		this.raceController.onRaceStart.AddListener(OnRaceStart);
		this.raceController.onRaceEnd.AddListener(OnRaceEnd);
		this.raceController.onRaceStartLap.AddListener(OnRaceStartLap);
		this.raceController.onCountdown.AddListener(OnCountdown);

		messageText.text = string.Empty;
	}

	private void OnCountdown(int remaining, int total)
	{
		// With an eight-step countdown, remaining values 4, 3 and 2 show "3", "2" and "1". At 1
		// and 0 the "1" stays until OnRaceStart clears it. The earlier values 7, 6 and 5 blank the
		// text.
		switch(remaining)
		{
			case 4:
				messageText.text = "3";
				break;
			case 3:
				messageText.text = "2";
				break;
			case 2:
				messageText.text = "1";
				break;
			case 0:
			case 1:
				break;
			default:
				messageText.text = string.Empty;
				break;
		}
	}

	private void OnRaceStart()
	{
		raceElapsedLapsText.text = string.Format("{0}00", lapInitial);
		raceTimeText.text = string.Format("T{0}", CommonHelper.GetFormattedTimeInMinutes(0f));
		messageText.text = string.Empty;
	}

	private IEnumerator BlankMessageTextCoroutine()
	{
		yield return new WaitForSeconds(5f);
		messageText.text = string.Empty;
	}

	private void OnRaceStartLap()
	{
		// Capped at laps, so a leader starting lap 4 of 3 to finish still shows 03.
		raceElapsedLapsText.text = string.Format("{0}{1:D2}", lapInitial, raceController.currentLap <= raceController.laps ? raceController.currentLap : raceController.laps);			
	}

	private void OnRaceEnd()
	{
		messageText.text = LocalizationHelper.GetTermTranslation("FINISHED_RACE", Localize.TermModification.ToTitle);
		StartCoroutine(BlankMessageTextCoroutine());
	}

	private IEnumerator ShowLapTimeResult()
	{
		// From lap 3 on, a best lap exists to compare against; on lap 2 the diff is measured
		// against float.MaxValue.
		if(playerRaceDriver.lap > 2)
		{
			float deltaSign = Mathf.Sign(playerRaceDriver.diffLastBestLapTime);
			float delta = Math.Abs(playerRaceDriver.diffLastBestLapTime);

			// A positive diff means the last lap beat the best, and it shows as "-". Example: a
			// best of 60 and a last of 55 show "-" with 5 s. Mathf.Sign gives 1 for 0, so a tie
			// also shows "-".
			lapTimeText.text = string.Format("T{0} ({1}{2})", CommonHelper.GetFormattedTimeInMinutes(playerRaceDriver.lastLapTime), deltaSign < 0f ? "+" : "-", CommonHelper.GetFormattedTimeInSeconds(delta));
		}
		else
		{
			lapTimeText.text = string.Format("T{0}", CommonHelper.GetFormattedTimeInMinutes(playerRaceDriver.lastLapTime));
		}

		// Holds the result on screen for five seconds before the running lap clock resumes.
		showingLapTimeResult = true;
		yield return new WaitForSeconds(5f);
		showingLapTimeResult = false;
	}
	
	public void SetFinalRewardText(int earned)
	{
		// N0 formats with the localization culture's digit grouping and no decimals.
		finalRewardText.text = LocalizationHelper.GetTermTranslation("YOU_HAVE_EARNED", Localize.TermModification.ToUpperFirst, new object[]{ earned.ToString("N0", LocalizationHelper.cultureInfo)});
		GameObjectHelper.Activate(finalRewardText, true);
	}
}
