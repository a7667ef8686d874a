/*
 * Exercises AI driving, health, scene dressing, debug output, a k-d tree, coroutine threading and
 * helper calls, building every object in code rather than from scenes. A square Curvy circuit
 * supplies the splines. Vehicles get a controller, rigidbody and navmesh agent child, and cars
 * come from the game's prefabs. Objects are assembled while inactive so that setup callbacks can
 * fill in targets and splines before the components wake. Frames(n, dt) steps time in fixed
 * increments, and Drive moves a controller by its own inputs wherever a car has to actually
 * travel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>AI driving, scene dressing, debug and the helper calls.</summary>
public class WorldTests : GameTest
{
	/// <summary>A closed square circuit of 100 m sides, starting at the origin heading +z.</summary>
	static CurvySpline Circuit()
	{
		GameObject root = new GameObject("Circuit");
		// The root stays inactive until the points are added and the spline is closed, so the
		// spline wakes fully set up.
		root.SetActive(false);
		CurvySpline spline = Spline(root, "Track", new Vector3(0, 0, 0), new Vector3(0, 0, 100), new Vector3(100, 0, 100), new Vector3(100, 0, 0));
		spline.Closed = true;
		root.SetActive(true);
		return spline;
	}

	static Camera MainCamera()
	{
		Camera cam = new GameObject("MainCamera").AddComponent<Camera>();
		// The MainCamera tag is what makes Camera.main find this camera.
		cam.gameObject.tag = "MainCamera";
		return cam;
	}

	/// <summary>A vehicle as the AI prefabs are made: controller, rigidbody and a navmesh agent child.</summary>
	static T Vehicle<T>(Vector3 position, Action<T> setUp = null) where T : VehicleAI
	{
		GameObject go = new GameObject(typeof(T).Name);
		// Components added to an inactive object don't get Awake until activation, so setUp can
		// set fields like target and spline first.
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<Rigidbody>();
		go.AddComponent<EVP.VehicleController>().maxSpeedForward = 30f;
		Child<VehicleNavMeshAgent>(go, "Agent");
		T ai = go.AddComponent<T>();
		if (setUp != null) setUp(ai);
		go.SetActive(true);
		return ai;
	}

	static Car SpawnCar(string name, Car.Mode mode, Vector3 position)
	{
		return Car.InstantiateCar(GameSettings.GetCarPrefab(name), mode, position, Quaternion.identity);
	}

	[Fact]
	public void AIDriving_PolicePatrolsThenChases_ThiefReportsHits_TargetAndSplineDriversHeadForTheirGoals()
	{
		CurvySpline circuit = Circuit();
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(30f, 0f, 50f);
		Car police = SpawnCar("PoliceSedan", Car.Mode.Police, new Vector3(0f, 0.4f, 10f));
		police.policeAI.patrolCircuit = circuit;
		police.policeAI.target = target;
		police.policeAI.StartAI();
		Frames(5, 0.1f);
		// Patrol: straight up the circuit's first side.
		Assert.True(police.controller.throttleInput > 0.5f);
		Assert.Equal(0f, police.controller.steerInput, 2);
		// From (0,0,10) on the first side, the patrol destination is (0,0,20), 10 m further along
		// the straight, with no steering.
		Assert.Equal(new Vector3(0f, 0f, 20f), police.policeAI.destination);

		// In a chase the destination becomes the target at (30,0,50), which lies to the right of a
		// car heading +z, so steering turns positive.
		police.policeAI.StartChase();
		Frames(3, 0.1f);
		Assert.Equal(target.position, police.policeAI.destination);
		Assert.True(police.controller.steerInput > 0.1f);
		Assert.True(police.policeAI.CanSeeTarget());
		target.position = new Vector3(0f, 0f, 80f);
		Assert.False(police.policeAI.CanSeeTarget());

		Car thief = SpawnCar("Hatchback", Car.Mode.Thief, new Vector3(-20f, 0.4f, 10f));
		thief.thiefAI.target = police.transform;
		thief.thiefAI.SetThiefState(VehicleThiefAI.State.FindPolice);
		thief.thiefAI.StartAI();
		float hit = -1f;
		// hit starts at -1, so a report that never arrives shows as -1.
		thief.thiefAI.onCollision += (speed, enter) => hit = speed;
		Frames(2, 0.1f);
		Assert.Equal(police.transform.position, thief.thiefAI.destination);
		// The hit on a wall is not reported; only the hit on the police car's collider reports its
		// speed of 12.
		Send(thief.thiefAI, "OnCollisionEnter", new Collision(new GameObject("Wall"), new Vector3(0f, 0f, 20f)));
		Assert.Equal(-1f, hit);
		Send(thief.thiefAI, "OnCollisionEnter", new Collision(police.GetComponentInChildren<BoxCollider>().gameObject, new Vector3(0f, 0f, 12f)));
		Assert.Equal(12f, hit);

		// The chaser at (50,0,0) heading +z has the target at (30,0,50) on its left, so it steers
		// negative.
		VehicleTargetAI chaser = Vehicle<VehicleTargetAI>(new Vector3(50f, 0f, 0f), a => a.target = target);
		VehicleTestAI follower = Vehicle<VehicleTestAI>(new Vector3(0f, 0f, 40f), a => a.spline = circuit);
		Frames(5, 0.1f);
		Assert.True(chaser.controller.throttleInput > 0.5f);
		Assert.True(chaser.controller.steerInput < -0.1f);
		// 15 m plus the agent radius ahead along the circuit.
		Assert.Equal(55.5f, follower.destination.z, 3);
		// Driven by its inputs, the chaser reaches the target 94 m away.
		Assert.True(RunUntil(() => { Drive(chaser.controller, 0.1f); return Vector3.Distance(chaser.transform.position, target.position) < 2.5f; }, 200));
	}

	[Fact]
	public void AIDriving_NetworkTestDriverKeepsToItsPlaceOnTheSpline_TurnsAfterAHit_AndTakesABranch()
	{
		CurvySpline circuit = Circuit();
		// A branch from the circuit's second control point, under a moved root: world (0,0,100) to (60,0,180).
		GameObject root = new GameObject("Branch");
		root.transform.position = new Vector3(50f, 0f, 0f);
		CurvySpline branch = Spline(root, "Road", new Vector3(-50f, 0f, 100f), new Vector3(10f, 0f, 180f));
		CurvyConnection joint = new GameObject("Joint").AddComponent<CurvyConnection>();
		// The scene file's part: the connection and its control points refer to each other.
		BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
		// Reflection fills the private m_ControlPoints and m_Connection fields, so circuit point 1
		// and branch point 0 both refer to the same CurvyConnection.
		typeof(CurvyConnection).GetField("m_ControlPoints", field).SetValue(joint, new List<CurvySplineSegment> { circuit.ControlPoints[1], branch.ControlPoints[0] });
		foreach (CurvySplineSegment cp in new[] { circuit.ControlPoints[1], branch.ControlPoints[0] }) typeof(CurvySplineSegment).GetField("m_Connection", field).SetValue(cp, joint);

		Car other = SpawnCar("Hatchback", Car.Mode.Race, new Vector3(-20f, 0.4f, 50f));
		VehicleNetworkTestAI driver = Vehicle<VehicleNetworkTestAI>(new Vector3(0f, 0f, 10f), a => { a.spline = circuit; a.target = other.transform; });
		Frames(1, 0.1f);
		// A hard hit by the chased car sends the driver onto the spline.
		Send(driver, "OnCollisionEnter", new Collision(other.GetComponentInChildren<BoxCollider>().gameObject, new Vector3(0f, 0f, 12f)));
		// The 12 m/s hit from the chased car switches the driver to FollowSpline.
		Assert.Equal(VehicleNetworkTestAI.State.FollowSpline, driver.ntTestState);
		Frames(3, 0.1f);
		// Standing 10 m up the first side, it aims three corner lengths ahead, frame after frame.
		Assert.Equal(new Vector3(0f, 0f, 55f), driver.destination);
		// Turned round, it keeps its direction for the 2 s after the hit, then follows its heading.
		driver.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Frames(5, 0.1f);
		Assert.Equal(1, driver.direction);
		// By now 2.3 s have passed since the hit (3, 5 and 15 steps of 0.1 s), so the 2 s hold is
		// over and direction follows the reversed heading.
		Frames(15, 0.1f);
		Assert.Equal(-1, driver.direction);

		// Just before the junction (seed 2: the random pick takes the branch), the branch is searched
		// from where the car stands.
		UnityEngine.Random.InitState(2);
		VehicleNetworkTestAI brancher = Vehicle<VehicleNetworkTestAI>(new Vector3(0f, 0f, 90f), a => { a.spline = circuit; a.ntTestState = VehicleNetworkTestAI.State.FollowSpline; });
		Frames(1, 0.1f);
		Assert.Equal(branch, brancher.spline);
		// The destination (27,0,136) lies 45 m along the 100 m branch, since 0.45 × (60,80) added
		// to (0,100) gives (27,136).
		Assert.True(Vector3.Distance(new Vector3(27f, 0f, 136f), brancher.destination) < 0.01f);
	}

	/// <summary>The physics engine's part for one step: the car's inputs accelerate, brake and turn it.</summary>
	static void Drive(EVP.VehicleController car, float dt)
	{
		// Throttle adds up to 6 m/s² and brake up to 10 m/s² against the motion; full throttle at
		// 10 m/s for 0.1 s gives 10.6, then clamped to the reverse and forward limits.
		float speed = Mathf.Clamp(car.speed + (car.throttleInput * 6f - car.brakeInput * Mathf.Sign(car.speed) * 10f) * dt, -car.maxSpeedReverse, car.maxSpeedForward);
		// Turning scales with speed: a steer angle of 30 at 10 m/s over 0.1 s turns the car 3
		// degrees.
		car.transform.rotation = Quaternion.AngleAxis(car.steerAngle * speed * 0.1f * dt, Vector3.up) * car.transform.rotation;
		car.transform.position += car.transform.forward * speed * dt;
		// Velocity is set as well as position, so code reading the rigidbody sees the same motion.
		car.cachedRigidbody.velocity = car.transform.forward * speed;
	}

	[Fact]
	public void AIDriving_NavigatorStaggersPathRequests_DalnomexAgentKeepsAndDropsItsPath()
	{
		VehicleNavigatorManager navigator = new GameObject("Navigator").AddComponent<VehicleNavigatorManager>();
		VehicleAI[] cars = Enumerable.Range(0, 3).Select(i => (VehicleAI)Vehicle<VehicleTargetAI>(new Vector3(10f * i, 0f, 0f))).ToArray();
		int frame = Time.frameCount;
		// SetVehicles books the three cars on consecutive frames starting with the current one, so
		// path requests come one per frame.
		navigator.SetVehicles(cars);
		Assert.Equal(new[] { frame, frame + 1, frame + 2 }, cars.Select(c => c.nextFrameNavManagerUpdate));
		Frames(1);
		// The first one due got its path and is booked again three cars later.
		Assert.Equal(frame + 1 + 3, cars[0].nextFrameNavManagerUpdate);

		GameObject go = new GameObject("Walker");
		go.SetActive(false);
		DalnomexNavMeshAgent walker = go.AddComponent<DalnomexNavMeshAgent>();
		walker.agent = go.AddComponent<NavMeshAgent>();
		go.SetActive(true);
		// A destination 30 m straight ahead of the origin gives a forward desired direction and a
		// 30 m path.
		Assert.True(walker.SetDestination(new Vector3(0f, 0f, 30f)));
		Assert.Equal(Vector3.forward, walker.agent.NormalizedDesiredVelocity());
		Assert.True(walker.hasPath);
		Assert.Equal(30f, walker.path.length, 3);
		// A new destination keeps hasPath true; only Stop clears it.
		walker.SetDestination(Vector3.zero);
		Assert.True(walker.hasPath);
		walker.Stop();
		Assert.False(walker.hasPath);
	}

	[Fact]
	public void VehicleHealth_DrainsToZeroClampedAndReportsDeathEveryHitAfter()
	{
		Image bar = null;
		VehicleHealth health = Build<VehicleHealth>("Thief", h => h.healthBarImage = bar = h.gameObject.AddComponent<Image>());
		int decreases = 0, deaths = 0;
		health.onDecrease += h => decreases++;
		health.onDie += h => deaths++;
		Frames(1);
		// From 100, a hit of 30 leaves 70 and a fill of 0.7, and returns false because health is
		// still above zero.
		Assert.False(health.Decrease(30f));
		Assert.Equal((70f, 0.7f), (health.currentHealth, bar.fillAmount));
		// A negative normalized amount changes nothing and returns false.
		Assert.False(health.NormalizedDecrease(-1f));
		Assert.Equal(70f, health.currentHealth);
		// A normalized 5 drains past zero: health clamps at 0 and the call returns true, as does
		// the later hit of 1.
		Assert.True(health.NormalizedDecrease(5f));
		Assert.True(health.Decrease(1f));
		// onDecrease fired for all four calls, including the -1 that changed nothing, and onDie
		// for both calls that ended at zero.
		Assert.Equal((0f, 0f, 4, 2), (health.currentHealth, bar.fillAmount, decreases, deaths));
		health.Reset();
		Assert.Equal(1f, bar.fillAmount);
	}

	[Fact]
	public void SceneDressing_LightsPulseInFrontOfTheCamera_CullingHidesWhatLeavesTheView()
	{
		Camera cam = MainCamera();
		PoliceLights Light(Vector3 p, bool first) => Build<PoliceLights>("Police", l => { l.gameObject.AddComponent<LensFlare>(); l.transform.position = p; l.startFirst = first; });
		PoliceLights left = Light(new Vector3(0f, 0f, 10f), true), right = Light(new Vector3(0f, 0f, 10f), false), behind = Light(new Vector3(0f, 0f, -10f), true);
		TrafficLights traffic = Build<TrafficLights>("Traffic", t => { t.yellowLights = new[] { t.gameObject.AddComponent<LensFlare>() }; t.mode = TrafficLights.Mode.IntermitentYellow; t.transform.position = new Vector3(0f, 0f, 10f); });
		float min = float.MaxValue, max = float.MinValue;
		for (int i = 0; i < 20; i++)
		{
			Frames(1, 0.05f);
			// The two lights at one spot pulse in opposite phase: each stays within 10 to 50 and
			// the pair always sums to 60.
			float a = left.GetComponent<LensFlare>().brightness, b = right.GetComponent<LensFlare>().brightness;
			Assert.InRange(a, 10f, 50f);
			Assert.Equal(60f, a + b, 3);
			float y = traffic.yellowLights[0].brightness;
			// The blinking yellow stays within 1 to 15.5 and, checked below, varies by more than 5
			// across the 20 steps.
			Assert.InRange(y, 1f, 15.5f);
			min = Mathf.Min(min, y);
			max = Mathf.Max(max, y);
		}
		Assert.True(max - min > 5f);
		// The light 10 m behind the camera stays at brightness 1 rather than pulsing.
		Assert.Equal(1f, behind.GetComponent<LensFlare>().brightness);
		traffic.mode = TrafficLights.Mode.Off;
		// This one has no mode set, and its flare ends up off, just like the one switched to Off.
		TrafficLights off = Build<TrafficLights>("TrafficOff", t => { t.yellowLights = new[] { t.gameObject.AddComponent<LensFlare>() }; t.transform.position = new Vector3(0f, 0f, 10f); });
		Frames(1);
		Assert.False(traffic.yellowLights[0].enabled || off.yellowLights[0].enabled);
		traffic.mode = TrafficLights.Mode.IntermitentYellow;
		Frames(1);
		Assert.True(traffic.yellowLights[0].enabled);

		MeshRenderer near = new GameObject("Near").AddComponent<MeshRenderer>(), far = new GameObject("Far").AddComponent<MeshRenderer>();
		near.transform.position = new Vector3(0f, 0f, 50f);
		far.transform.position = new Vector3(0f, 0f, -50f);
		SimpleOcclusionCulling culling = Build<SimpleOcclusionCulling>("Culling", c => { c.transform.SetParent(cam.transform); c.objects = new[] { near.gameObject, far.gameObject }; });
		// OnPreCull is sent by hand: the renderer 50 m in front is enabled and the one 50 m behind
		// is disabled.
		Send(culling, "OnPreCull");
		Assert.Equal((true, false), (near.enabled, far.enabled));
		far.transform.position = new Vector3(0f, 0f, 100f);
		// After each move the test sends OnPreCull twice before checking the renderer.
		Send(culling, "OnPreCull");
		Send(culling, "OnPreCull");
		Assert.True(far.enabled);
		far.transform.position = new Vector3(0f, 0f, -50f);
		Send(culling, "OnPreCull");
		Send(culling, "OnPreCull");
		Assert.False(far.enabled);
		culling.enabled = false;
		// Disabling the culling component turns the hidden renderer back on.
		Assert.True(far.enabled);

		int moves = 0;
		DalnomexAnimatorController animated = Build<DalnomexAnimatorController>("Walker", c =>
		{
			c.animator = c.gameObject.AddComponent<Animator>();
			c.animatorSpeed = 1.5f;
			c.onMove = new DalnomexAnimatorController.AnimatorControllerEvent();
			c.onMove.AddListener(() => moves++);
			c.transform.position = new Vector3(3f, 0f, 4f);
		});
		Frames(1);
		Send(animated, "OnAnimatorMove");
		// The animator runs at animatorSpeed, rootPosition matches the transform, and onMove fired
		// once.
		Assert.Equal((1.5f, new Vector3(3f, 0f, 4f), 1), (animated.animator.speed, animated.rootPosition, moves));
	}

	[Fact]
	public void Debug_TestSceneWritesTheTestCarSpeedToTheUIConsole()
	{
		Car car = SpawnCar("Hatchback", Car.Mode.Race, Vector3.zero);
		car.controller.cachedRigidbody.velocity = new Vector3(0f, 0f, 12.4f);
		Text text = Build<DebugUIConsole>("Console").GetComponent<Text>();
		Build<TestScene>("TestScene", t => t.testCar = car);
		Frames(2);
		// A speed of 12.4 prints as 12, with no decimals, followed by a newline.
		Assert.Equal("Test car :: speed 12" + Environment.NewLine, text.text);
		Debugger.LogUI("lap {0}", 2);
		Frames(1);
		Assert.Contains("lap 2", text.text);
	}

	[Theory]
	[InlineData(5, -1f, -1f)]
	[InlineData(50, 16f, -1f)]
	[InlineData(8, -1f, 2f)]
	public void KDTree_NearestNeighborsComeClosestFirstWithinTheLimits(int max, float distance, float from)
	{
		// A fixed seed makes the 300 points in a 20-unit cube the same on every run.
		System.Random random = new System.Random(7);
		float[][] points = Enumerable.Range(0, 300).Select(i => new[] { (float)random.NextDouble() * 20f, (float)random.NextDouble() * 20f, (float)random.NextDouble() * 20f }).ToArray();
		KDTree<int> tree = new KDTree<int>(3, 4);
		for (int i = 0; i < points.Length; i++) tree.AddPoint(points[i], i);
		float[] at = { 10f, 10f, 10f };
		SquareEuclideanDistanceFunction d = new SquareEuclideanDistanceFunction();

		// The expected list comes from brute force on squared distances: filter by the limits (-1
		// means none), sort nearest first, take max; the rows ask for the 5 nearest, up to 50
		// within squared distance 16, and 8 at squared distance 2 or more.
		int[] expected = Enumerable.Range(0, points.Length).Select(i => (i, dist: d.Distance(at, points[i])))
			.Where(p => (distance < 0 || p.dist <= distance) && (from < 0 || p.dist >= from))
			.OrderBy(p => p.dist).Take(max).Select(p => p.i).ToArray();
		// The overload taking a minimum is used only when one is given.
		NearestNeighbour<int> found = from < 0 ? tree.NearestNeighbors(at, max, distance) : tree.NearestNeighbors(at, from, max, distance);
		// Checking that the brute-force list is non-empty keeps the comparison from passing on two
		// empty lists.
		Assert.NotEmpty(expected);
		Assert.Equal(expected, found.ToArray());
	}

	class Host : MonoBehaviour { }

	[Fact]
	public void StartCoroutineAsync_HopsToAWorkerThreadAndBackToTheMainThread()
	{
		int main = Thread.CurrentThread.ManagedThreadId, worker = 0, back = 0;
		IEnumerator Routine()
		{
			// Thread ids record where each part ran: after JumpBack, then after JumpToUnity.
			yield return DalnomexTheading.JumpBack;
			worker = Thread.CurrentThread.ManagedThreadId;
			yield return DalnomexTheading.JumpToUnity;
			back = Thread.CurrentThread.ManagedThreadId;
		}
		DalnomexTask task;
		new GameObject("Host").AddComponent<Host>().StartCoroutineAsync(Routine(), out task);
		// Up to 500 frames with 2 ms sleeps give the worker time; the loop ends as soon as the
		// task is Done.
		for (int i = 0; i < 500 && task.State != DalnomexTaskState.Done; i++)
		{
			Frames(1);
			Thread.Sleep(2);
		}
		Assert.Equal(DalnomexTaskState.Done, task.State);
		Assert.NotEqual(main, worker);
		Assert.Equal(main, back);
	}

	[Fact]
	public void HelperCalls_GiveWhatTheirCallersRelyOn()
	{
		// Forward to right is +90 degrees; NormalizeAngle turns 90 into 0.5 and -270 into -1.
		Assert.Equal(90f, MathHelper.SignedAngle(Vector3.forward, Vector3.right), 3);
		Assert.Equal((0.5f, -1f), (MathHelper.NormalizeAngle(90f), MathHelper.NormalizeAngle(-270f)));
		// A point 61 m away lies outside a 60 m radius.
		Assert.Equal((true, false), (MathHelper.IsBehind(Vector3.forward, Vector3.back), MathHelper.IsInRadius(Vector3.zero, new Vector3(0f, 0f, 61f), 60f)));
		Assert.Equal(new Vector3(1f, 0f, 3f), new Vector3(1f, 2f, 3f).YZero());
		// 3725.25 s drops the full hour and shows 02:05.250, float.MaxValue shows dashes, and 75.5
		// s in seconds shows 15.500.
		Assert.Equal(("02:05.250", "--:--.---", "15.500"), (CommonHelper.GetFormattedTimeInMinutes(3725.25f), CommonHelper.GetFormattedTimeInMinutes(float.MaxValue), CommonHelper.GetFormattedTimeInSeconds(75.5f)));
		// Alpha is left out of the hex string, and converting hex to a color and back returns the
		// same text.
		Assert.Equal(("FF8C00", "FF8C00"), (ColorHelper.ColorToHex(new Color32(255, 140, 0, 10)), ColorHelper.ColorToHex(ColorHelper.HexToColor("FF8C00"))));
		Assert.Equal((true, "abc..."), (SystemHelper.IsNullOrEmpty(""), "abcdef".Truncate(3)));
		// One hour in seconds is one hour; one mile in metres is one mile; BitwiseSet adds the bits not yet set.
		Assert.Equal((1.0, 1.0), (Math.Round(3600f * MathHelper.sec2Hr, 2), Math.Round(MathHelper.mi2m * MathHelper.m2mi, 2)));
		LayerMask layers = 1;
		// Setting bits 0 and 1 (value 3) on a mask of 1 gives 3.
		CommonHelper.BitwiseSet(3, ref layers);
		Assert.Equal(3, layers.value);

		Car prefab = GameSettings.GetCarPrefab("Hatchback");
		Car car = UnityEngine.Object.Instantiate(prefab);
		// Instantiate appends "(Clone)" to the name; RemoveCloneInName takes it off again.
		car.RemoveCloneInName();
		Assert.Equal(("Hatchback", true, false), (car.name, prefab.IsPrefab(), car.IsPrefab()));
		car.transform.position = new Vector3(10f, 0f, 0f);
		// With the car at (10,0,0) and unrotated, the world origin is at (-10,0,0) in its local
		// space.
		Assert.Equal(new Vector3(-10f, 0f, 0f), car.ToLocalPosition(Vector3.zero));

		CurvySpline circuit = Circuit();
		Assert.Contains(circuit.RandomControlPoint(), circuit.ControlPoints);
	}
}
