/*
 * Drives three rows of start lights from RaceController's countdown. All rows go off on Start and
 * on init. They switch on one row at a time as remaining reaches 4, 3 and 2. All go off at 0 and
 * at any value other than 1 to 5.
 */
using UnityEngine;

public class RaceSemaphore : MonoBehaviour
{
	public RaceController raceController;
	public GameObject[] firstLightsRow;
	public GameObject[] secondLightsRow;
	public GameObject[] thirdLightsRow;
	
	private void Start()
	{
		TurnOnOffRow(firstLightsRow, false);
		TurnOnOffRow(secondLightsRow, false);
		TurnOnOffRow(thirdLightsRow, false);

		raceController.onInit.AddListener(OnInit);
		raceController.onCountdown.AddListener(OnCountdown);
	}

	private void OnInit()
	{
		TurnOnOffRow(firstLightsRow, false);
		TurnOnOffRow(secondLightsRow, false);
		TurnOnOffRow(thirdLightsRow, false);
	}

	private void OnCountdown(int remaining, int total)
	{
		switch(remaining)
		{
			case 5:
				break;
			case 4:
				TurnOnOffRow(firstLightsRow, true);
				break;
			case 3:
				TurnOnOffRow(secondLightsRow, true);
				break;
			case 2:
				TurnOnOffRow(thirdLightsRow, true);
				break;
			case 1:
				break;
			case 0:
			default:
				TurnOnOffRow(firstLightsRow, false);
				TurnOnOffRow(secondLightsRow, false);
				TurnOnOffRow(thirdLightsRow, false);
				break;
		}
	}

	private void TurnOnOffRow(GameObject[] row, bool value)
	{
		for(int i = 0; i< row.Length; i++)
		{
			// SetActive is called only when the state differs, so repeated ticks do not retoggle
			// the lights.
			if(row[i].activeSelf != value)
			{
				row[i].SetActive(value);
			}
		}
	}
}
