/*
 * Tracks one car's progress along the race spline, and its lap and race timing. Each frame it
 * takes the car's spline parameter: the nearest point to the sensor for the player, or the AI's
 * own values otherwise. While racing it adds the distance moved, signed by whether the velocity
 * follows the race-direction tangent, and keeps the peak in maxDistance, which RaceController
 * ranks by. On the grid the distance is pinned behind the line by slot. SetDriver must run before
 * Update. RaceController calls the timing methods as laps are crossed.
 */
using FluffyUnderware.Curvy;
using System.Collections.Generic;
using UnityEngine;

public class RaceDriver : MonoBehaviour
{
	public enum DriverState
	{
		Grid = 0,
		Racing,
		Finish
	}

	public class RaceDriverLapInfo
	{
		public int lap;
		public int position;
		public float startLapTime;
		public float endLapTime;
	}

	public int gridPosition;
	public string driverName;
	public DriverState driverState { get; private set; }
	public int position { get; set; }
	public int lap { get; private set; }
	public float raceStartTime { get; private set; }
	public float raceEndTime { get; private set; }
	public float lapStartTime { get; private set; }
	public float lapTime 
	{
		get
		{
			// Reads 0 until the first lap has started.
			return lapStartTime > 0f ? Time.time - lapStartTime : 0f;
		}
	}
	public float bestLapTime { get; set; }
	public float lastLapTime { get; set; }
	public float diffLastBestLapTime { get; set; }

	public int finalPosition { get; set; }

	public List<RaceDriverLapInfo> laps = new List<RaceDriverLapInfo>();

	public CurvySpline track;
	public VehicleRaceDriverAI raceDriverAI;
	public bool isPlayer;
	public Rigidbody carRigidbody;
	public Transform positionSensorTransform;

	public float currentTF { get; private set; }

	private Vector3 local;

	private Vector3 currentPosition = Vector3.zero;
	private Vector3 lastPosition = Vector3.zero;
	private Vector3 deltaPosition = Vector3.zero;
	private Vector3 velDir;
	private Vector3 tan;
	private float dot;
	private float deltaDistance;
	public int direction = 1;

	public bool rightWay { get; set; }
	public float distance { get; private set; }
	public float maxDistance { get; private set; }
	public float gridDistance { get; private set; }

	public RaceTrackSplit currentSplit { get; set; }

	private void Update()
	{
		if(!track.IsInitialized)
		{
			return;
		}

		if(isPlayer)
		{
			local = GameObjectHelper.ToLocalPosition(this.track, positionSensorTransform.position);
			currentTF = track.GetNearestPointTF(local, out currentPosition);
		}
		else
		{
			currentTF = raceDriverAI.currentTF;
			currentPosition = raceDriverAI.currentPosition;
		}

		if(driverState == DriverState.Racing)
		{
			velDir = carRigidbody.velocity;
			// A car at rest uses the sensor's forward direction, so rightWay still has a direction
			// to test.
			if(velDir == Vector3.zero)
			{
				velDir = positionSensorTransform.forward;
			}

			tan = track.GetTangent(currentTF);
			if (direction < 0)
			{
				tan  = -tan;
			}
			dot = Vector3.Dot(velDir, tan);
			rightWay = dot > 0f;

			deltaPosition = lastPosition - currentPosition;
			// The frame's movement counts negative when going the wrong way. distance can shrink,
			// but maxDistance keeps the peak, so reversing does not drop a car's rank.
			deltaDistance = deltaPosition.magnitude * (rightWay ? 1f : -1f);
			distance = distance + deltaDistance;
			maxDistance = Mathf.Max(distance, maxDistance);
		}
		else if(driverState == DriverState.Grid)
		{
			// Example: slot 3 with gridDistance 5 gives -10, ranking rear slots behind front ones
			// before the start.
			distance = -(gridPosition - 1) * gridDistance;
			maxDistance = distance;
		}

		// This runs in every state, so the first racing frame measures its movement from the last
		// grid frame.
		lastPosition = currentPosition;
	}

	public void SetDriver(int gridPosition, string driverName, bool isPlayer, VehicleRaceDriverAI raceDriverAI, CurvySpline track, int direction, Rigidbody carRigidbody, Transform positionSensorTransform, CurvySpline alternativeTrack, float gridDistance)
	{
		this.gridPosition = gridPosition;
		this.position = gridPosition;
		this.driverName = driverName;
		this.isPlayer = isPlayer;
		this.raceDriverAI = raceDriverAI;
		this.gridDistance = gridDistance;

		this.track = track;
		this.direction = direction;
		this.carRigidbody = carRigidbody;
		this.positionSensorTransform = positionSensorTransform;
		if(!this.isPlayer)
		{
			this.raceDriverAI.track = track;
			this.raceDriverAI.direction = direction;
			this.raceDriverAI.alternativeTrack = alternativeTrack;
			this.raceDriverAI.positionSensorTransform = positionSensorTransform;
		}

		bestLapTime = float.MaxValue;
		distance = 0f;
		maxDistance = 0f;
		driverState = DriverState.Grid;
	}

	public void SetGridPosition(Vector3 position, Quaternion rotation)
	{
		this.transform.rotation = rotation;
		Vector3 diff = (transform.position - positionSensorTransform.position);
		// Puts the car so that the sensor sits on the grid point. The car root moves back along
		// its forward axis by the root-to-sensor distance.
		this.transform.position = (position - transform.forward * diff.magnitude);
	}

	public void StartRace()
	{
		if(!isPlayer)
		{
			raceDriverAI.StartRace();
		}
		driverState = DriverState.Racing;
	}

	public void BeginRaceTiming(float time)
	{
		raceStartTime = time;
	}

	public void CloseRaceTiming(float time, int finalPosition)
	{
		raceEndTime = time;
		this.finalPosition = finalPosition;
		this.position = finalPosition;
		driverState = DriverState.Finish;
		if(!isPlayer)
		{
			raceDriverAI.EndRace();
		}
	}

	public void BeginLapTiming(float time)
	{
		lap = lap + 1;
		// On lap 1 lapStartTime is still 0, so lastLapTime is just the timestamp and the best lap
		// is not touched. Example: lap 1 starts at 40 s and lap 2 at 100 s, giving a last lap of
		// 60 and a best of 60. Lap 3 starts at 155 s, giving a last lap of 55, a diff of 60-55 = 5
		// (positive means faster) and a best of 55.
		lastLapTime = time - lapStartTime;
		lapStartTime = time;
		if(lap > 1)
		{
			diffLastBestLapTime = bestLapTime - lastLapTime;
			bestLapTime = Mathf.Min(lastLapTime, bestLapTime);
		}
	}
}
