/*
 * Drives an EVP vehicle along a navmesh path. Each frame, Update refreshes the destination through
 * the child VehicleNavMeshAgent. It then runs a state machine over the agent's corner angles and
 * the controller's speed to choose throttle, brake and steer values, and hands them to
 * ApplyInputs, which may smooth them. Last, CarReset checks whether a slow, tipped-over car should
 * be set upright. Awake must find the agent before Start copies the controller's top speed into
 * the agent and caches its reciprocal. Driving leaves Idle only after start becomes true, through
 * startOnAwake or StartAI, and StopAI returns it to Idle.
 */
using UnityEngine;

[RequireComponent(typeof(EVP.VehicleController))]
public class VehicleAI : MonoBehaviour {
    /// <summary>
    /// States of the machine in Update. Forward follows the path. Reverse and SleepReverse back up
    /// with steering opposite to the corner angle's sign. BrakeToReverse brakes to a halt before
    /// reversing. Stop has no case of its own, so it falls through the default branch to Idle.
    /// </summary>
    protected enum BaseState {
        Idle,
        Forward,
        Reverse,
        BrakeToReverse,
        SleepReverse,
        Stop
    }

    #region properties
    #region readonly
    public float height                 { get { return agent.height; } }
    #endregion
    #region getter,setter
    public EVP.VehicleController controller { get; private set; }
    protected VehicleNavMeshAgent agent     { get; private set; }
    protected Rigidbody rb                  { get; private set; }

    public Vector3 destination { get; set; }
    protected bool start { get; set; }

    /// <summary>
    /// Speed as a fraction of maxSpeedForward, using the reciprocal cached in Start; e.g. speed 15
    /// with a max of 30 gives 0.5, and the value is negative when reversing.
    /// </summary>
    protected float normalizedSpeed         { get { return controller.speed * inverseMaxSpeed; } }
    /// <summary>
    /// True while speed is within ±2 of zero, the same test IsSleep uses to start its timer.
    /// </summary>
    protected bool stopped                  { get { return Mathf.Abs(controller.speed) < sleepSpeedThreshold; } }
    protected BaseState baseState           { get; private set; }
    protected float inverseMaxSpeed         { get; private set; }
    /// <summary>
    /// Speed cap for Forward. Start sets it to maxSpeedForward and each Forward frame clamps it
    /// into 0..maxSpeedForward, so it lowers the target only when set below top speed.
    /// </summary>
    protected float keepSpeed               { get; set; }

    /// <summary>
    /// Frame number from which VehicleNavigatorManager may next call UpdateDestination for this
    /// vehicle.
    /// </summary>
    public int nextFrameNavManagerUpdate    { get; set; }
    #endregion
    #endregion

    [Header("Options")]
    [Space(5)]
    public bool startOnAwake = false;
    /// <summary>
    /// When set, Start copies the Vehicle Setup and Driving Aids fields below into the controller.
    /// </summary>
    public bool overrideControllerSetup = false;

    // break at destination
    protected bool brake = false;

    #region vars
    /// <summary>
    /// Speed magnitude below which the car counts as stopped.
    /// </summary>
    [System.NonSerialized]
    private const float sleepSpeedThreshold = 2f;
    /// <summary>
    /// Seconds the car must stay stopped before IsSleep reports true.
    /// </summary>
    [System.NonSerialized]
    private const float sleepingTimeThreshold = 1f;
    /// <summary>
    /// Time.time when the current stop began, or 0 while no stop is being timed.
    /// </summary>
    protected float sleepingTimeStart = 0f;

    /// <summary>
    /// Look-ahead distance within which an upcoming curve makes Forward brake; it grows with speed.
    /// </summary>
    protected float brakeRayDistance;
    /// <summary>
    /// Fixed margin added to the agent radius in brakeRayDistance.
    /// </summary>
    [System.NonSerialized]
    protected float minBrakeDistance = 0.25f;

    /// <summary>
    /// Seconds the car has been slow and tilted, accumulated by CarReset; resetTimeout is the limit
    /// before the car is set upright.
    /// </summary>
    protected float resetTime = 0f;
    protected float resetTimeout = 5f;

    /// <summary>
    /// Brake input that ramps up while tires slip sideways; any Forward frame that ends without
    /// braking resets it to 0.
    /// </summary>
    protected float brakeInputAccum = 0f;

    /// <summary>
    /// Added to the next corner angle before steering; starts at 0.
    /// </summary>
    protected float steernAngleOffset;

    #region user vars
    #region smooth
    [Header("Base Settings")]
    [Space(5)]
    public bool smoothInputs = true;
    #endregion
    #region base
    /// <summary>
    /// Maps a normalized angle to a fraction of maxSpeedForward; the default line gives full speed
    /// at 0 and none at 1.
    /// </summary>
    public AnimationCurve speedAngleCurve = AnimationCurve.Linear(0, 1, 1, 0);
    /// <summary>
    /// Extra braking look-ahead at top speed; at half speed it adds 25.
    /// </summary>
    public float maxBrakeDistance = 50f;
    /// <summary>
    /// Forward shift of the agent at top speed; at speed 10 of 30 the agent sits 5 ahead.
    /// </summary>
    public float agentMaxOffset = 15f;
    /// <summary>
    /// Floor for the Forward target speed taken from curves. The wall avoidance branch replaces
    /// that speed and can still go below it.
    /// </summary>
    public float minCurveSpeed = 11f;
    /// <summary>
    /// When braking is called for but the car is at most this much above the target, it coasts with
    /// neither throttle nor brake.
    /// </summary>
    public float speedFreeGas = 4.17f;
    /// <summary>
    /// Brake input added per second while tires slip; at 0.5 the car reaches full brake after two
    /// seconds.
    /// </summary>
    public float brakingSpeedAccum = 0.5f;
    /// <summary>
    /// Sideways tire slip above which any single wheel makes the car brake.
    /// </summary>
    public float brakingTireSleepThreshold = 1.15f;
    #endregion
    #region vehicle setup
    [Header("Vehicle Setup")]
    [Space(5)]
    [Range(0, 3)]
    public float tireFriction = 2;
    [Range(0, 1)]
    public float antiRoll = 0.2f;
    [Range(0.0001f, 0.9999f)]
    public float forceCurveShape = 0.5f;
    #endregion
    #region driving aids
    [Header("Driving Aids")]
    [Space(5)]
    public bool tractionControl = true;
    [Range(0, 1)]
    public float tractionControlRatio = 1;
    public bool brakeAssist = true;
    [Range(0, 1)]
    public float brakeAssistRatio = 1;
    public bool steeringLimit = true;
    [Range(0, 1)]
    public float steeringLimitRatio = 0.5f;
    public bool steeringAssist = true;
    [Range(0, 1)]
    public float steeringAssistRatio = 0.5f;
    #endregion
    #region masks
    /// <summary>
    /// Layers the wall ray can hit; the default 0 turns wall avoidance off.
    /// </summary>
    public LayerMask wallAvoidanceMask = 0;
    #endregion
    #endregion

    // speed vars
    // input cuur vel
    private float throttleInputCurrVel, brakeInputCurrVel, steerInputCurrVel;
    // wall avoidance:
    // raycast for wall avoidance ==> if hit => contr.maxSpeedForward * weight
    private RaycastHit wallAvoidanceRaycastHit;
    // length of wall avoidance
    private const float wallAvoidanceRayMinLen = 2f;
    private const float wallAvoidanceRayMaxLen = 50f;
    /// <summary>
    /// Set in WallAvoidance to 2 plus 50 times the speed fraction; e.g. half speed gives 27.
    /// </summary>
    private float wallAvoidanceRayLen = 0;
    // reflected wall avoidance
    private Vector3 wallAvoidanceReflect = Vector3.zero;
    // raycast ray
    private Ray wallAvoidanceRay = new Ray();

    #endregion

    #region unity funcs
    /// <summary>
    /// Caches the controller and rigidbody. The agent is taken from children only when not already
    /// set, and a missing agent throws, since Start and every Update use it.
    /// </summary>
    protected virtual void Awake() {
        controller = GetComponent<EVP.VehicleController>();
        rb = GetComponent<Rigidbody>();

        // can be setted outside too
        if (agent == null) {
            agent = GetComponentInChildren<VehicleNavMeshAgent>();
        }

        if (agent == null) {
            throw new System.Exception("agent == null");
        }
    }

    /// <summary>
    /// Runs after Awake. The controller's maxSpeedForward should be nonzero here, because the
    /// cached reciprocal and normalizedSpeed both depend on it.
    /// </summary>
    protected virtual void Start() {
        keepSpeed = controller.maxSpeedForward;
        inverseMaxSpeed = 1 / controller.maxSpeedForward;

        baseState = BaseState.Idle;
        agent.speed = controller.maxSpeedForward;
        agent.stoppingDistance = agent.radius * 2.5f;
        agent.stoppingDistance = 0;
        // -1 sets every area bit, so every navmesh area is walkable.
        agent.areaMask = -1;

        if (overrideControllerSetup) {
            // base params
            controller.disallowRuntimeChanges = false;
            controller.antiRoll = antiRoll;
            controller.tireFriction = tireFriction;
            controller.forceCurveShape = forceCurveShape;
            // driving aids
            controller.tractionControl = tractionControl;
            controller.tractionControlRatio = tractionControlRatio;
            controller.brakeAssist = brakeAssist;
            controller.brakeAssistRatio = brakeAssistRatio;
            controller.steeringLimit = steeringLimit;
            controller.steeringLimitRatio = steeringLimitRatio;
            controller.steeringAssist = steeringAssist;
            controller.steeringAssistRatio = steeringAssistRatio;
            controller.disallowRuntimeChanges = true;
        }

        if (startOnAwake) {
            start = true;
        }
    }

    /// <summary>
    /// The while loop lets a state change baseState and continue, so the new state's case runs in
    /// the same frame. Each case ends with break, which leaves the switch, and the trailing break
    /// then leaves the loop. Inputs default to zero, so a case that sets only some of them leaves
    /// the rest at 0.
    /// </summary>
    protected virtual void Update() {
        UpdateDestination();

        // speed vars
        float desiredThrottleInput = 0;
        float desiredBrakeInput = 0;
        float desiredSteerInput = 0;
        float desiredSpeed = 0;
        while (true) {
            switch (baseState) {
                default:
                    // the stop state and unknown states fall back to the idle state
                    baseState = BaseState.Idle;
                    // Clearing start keeps the next Idle pass idle until StartAI is called.
                    start = false;
                    continue;
                case BaseState.Idle: // switch controller on
                    if (start) {
                        baseState = BaseState.Forward;
                        continue;
                    }
                    desiredThrottleInput = 0;
                    // Brakes until speed falls within the stopped threshold, then releases.
                    desiredBrakeInput = stopped ? 0 : 1;
                    desiredSteerInput = 0;
                    break;
                case BaseState.Forward:
                    // When destination.IsZero() holds or the agent has no path, the car brakes to
                    // a stop but stays in Forward.
                    if ((destination.IsZero()) || !agent.hasPath) {
                        desiredThrottleInput = 0;
                        desiredBrakeInput = stopped ? 0 : 1;
                        desiredSteerInput = 0;
                        break;
                    }
                    // A corner more than 120 degrees off the heading lies behind the car. The car
                    // reverses at once when stopped and brakes first otherwise.
                    if (Mathf.Abs(agent.nextCornerAngle) > 120) {
                        if (stopped) {
                            baseState = BaseState.Reverse;
                        } else {
                            baseState = BaseState.BrakeToReverse;
                        }
                        continue;
                    }
                    // A car stuck near zero speed for over a second backs out: Reverse when the
                    // corner is beyond 90 degrees, SleepReverse otherwise.
                    if (IsSleep()) {
                        if (Mathf.Abs(agent.nextCornerAngle) > 90) {
                            baseState = BaseState.Reverse;
                        } else {
                            baseState = BaseState.SleepReverse;
                        }
                        sleepingTimeStart = 0;
                        continue;
                    }
                    if (controller.speed > 0) {
                        // The agent is pushed ahead in proportion to speed, so corner angles are
                        // measured from a point further along at higher speed. E.g. speed 20 of
                        // max 40 with agentMaxOffset 15 puts it 7.5 ahead; reversing keeps it at
                        // the car.
                        agent.offset = new Vector3(0, 0, agentMaxOffset * controller.speed / controller.maxSpeedForward);
                    } else {
                        agent.offset = Vector3.zero;
                    }

                    // E.g. radius 1 at half of top speed gives 1 + 0.25 + 25 = 26.25.
                    brakeRayDistance = agent.radius + minBrakeDistance + maxBrakeDistance * normalizedSpeed;

                    desiredThrottleInput = 1;
                    desiredBrakeInput = 0;

                    // steer angle
                    float steerAngle = agent.nextCornerAngle + steernAngleOffset;
                    // Sets the range the steer angle is normalized against. At 0 degrees the range
                    // is 180, and at 30 degrees or more it is maxSteerAngle. E.g. at 15 degrees it
                    // lies halfway between maxSteerAngle and 180.
                    const float distMax = 30f;
                    float dist = Mathf.Min(Mathf.Abs(steerAngle), distMax);
                    dist /= distMax;
                    float distInv = 1 - dist;
                    float normalizeMaxAngle = Mathf.Lerp(controller.maxSteerAngle, 180, distInv);
                    desiredSteerInput = MathHelper.NormalizeAngle(steerAngle, normalizeMaxAngle);

                    // speed
                    if (agent.nextCurveDistance < brakeRayDistance && Mathf.Abs(agent.nextCornerAngle) < 10f) {
                        // When a curve lies inside the braking look-ahead and the next corner is
                        // nearly straight ahead (under 10 degrees), speed comes from the coming
                        // curve's angle rather than the corner angle.
                        desiredSpeed = speedAngleCurve.Evaluate(MathHelper.NormalizeAngle(Mathf.Abs(agent.nextCurveAngle), normalizeMaxAngle)) * controller.maxSpeedForward;
                    } else {
                        desiredSpeed = speedAngleCurve.Evaluate(MathHelper.NormalizeAngle(Mathf.Abs(agent.nextCornerAngle), normalizeMaxAngle)) * controller.maxSpeedForward;
                    }
                    // E.g. a curve value of 0.2 on a top speed of 40 gives 8, which is raised here
                    // to the minCurveSpeed of 11.
                    desiredSpeed = Mathf.Max(minCurveSpeed, desiredSpeed);

                    keepSpeed = Mathf.Clamp(keepSpeed, 0, controller.maxSpeedForward);

                    desiredSpeed = Mathf.Min(desiredSpeed, keepSpeed);

                    // break
                    brake = false;

                    // wall avoidance
                    if (WallAvoidance()) { // 0.0 - 180.0 => if 0.0 do not break / if 180.0 brake
                        float angle = Vector3.Angle(transform.forward, wallAvoidanceReflect);
                        float temp = MathHelper.NormalizeAngle(angle);
                        // This replaces the curve speed without the minCurveSpeed floor and is
                        // still capped by keepSpeed. A head-on hit reflects straight back at 180
                        // degrees and gives the lowest speed.
                        desiredSpeed = speedAngleCurve.Evaluate(temp) * controller.maxSpeedForward;
                        desiredSpeed = Mathf.Min(desiredSpeed, keepSpeed);
                    }

                    // Speed braking is considered only while a curve lies within the look-ahead;
                    // otherwise brake stays false from above.
                    if (agent.nextCurveDistance < brakeRayDistance) {
                        brake = controller.speed > desiredSpeed;
                    }

                    if (brake) {
                        // currSpeed - desiredSpeed
                        float speedDifference = controller.speed - desiredSpeed;
                        // E.g. at 20 with a target of 17 and speedFreeGas 4.17, the car coasts; at
                        // 25 it brakes fully.
                        bool doNotBrake = speedDifference <= speedFreeGas;
                        if (doNotBrake) {
                            desiredThrottleInput = 0;
                            desiredBrakeInput = 0;
                            brake = false;
                        } else {
                            desiredThrottleInput = 0;
                            desiredBrakeInput = 1;
                            brake = true;
                        }
                    } else {
                        // Without speed braking, any wheel slipping sideways beyond the threshold
                        // starts a brake ramp that grows each frame the slip lasts.
                        foreach (var wheelData in controller.wheelData) {
                            if (Mathf.Abs(wheelData.tireSlip.x) > brakingTireSleepThreshold) { // brakingTireSleepThreshold 1.15f normal
                                brake = true;
                                break;
                            }
                        }
                        if (brake) {
                            desiredThrottleInput = 0;
                            brakeInputAccum += brakingSpeedAccum * Time.deltaTime;
                            // Clamp01 caps the ramp at full brake; e.g. at 0.5 per second, 1.2
                            // seconds of slip gives 0.6.
                            desiredBrakeInput = Mathf.Clamp01(brakeInputAccum);
                        }
                    }
                    if (brake == false) {
                        brakeInputAccum = 0;
                    }
                    break;
                case BaseState.Reverse:
                    // Reversing ends once the corner comes within 90 degrees of the heading, or
                    // when the car has been stuck for over a second.
                    if (Mathf.Abs(agent.nextCornerAngle) <= 90) {
                        baseState = BaseState.Forward;
                        continue;
                    }
                    if (IsSleep()) {
                        baseState = BaseState.Forward;
                        sleepingTimeStart = 0;
                        continue;
                    }
                    desiredThrottleInput = -1;
                    desiredBrakeInput = 0;
                    // Full reverse, with steering set opposite to the corner angle's sign.
                    desiredSteerInput = -Mathf.Sign(agent.nextCornerAngle);
                    break;
                case BaseState.BrakeToReverse:
                    // Unlike Reverse, reaching a stop here moves on to Reverse. While braking,
                    // steering matches the corner angle's sign.
                    if (Mathf.Abs(agent.nextCornerAngle) <= 90) {
                        baseState = BaseState.Forward;
                        continue;
                    }
                    if (stopped) {
                        baseState = BaseState.Reverse;
                        continue;
                    }
                    if (IsSleep()) {
                        baseState = BaseState.Forward;
                        sleepingTimeStart = 0;
                        continue;
                    }
                    desiredThrottleInput = 0;
                    desiredBrakeInput = 1;
                    desiredSteerInput = Mathf.Sign(agent.nextCornerAngle);
                    break;
                case BaseState.SleepReverse:
                    // Backs up only until the corner is within 45 degrees, a smaller margin than
                    // Reverse's 90.
                    if (Mathf.Abs(agent.nextCornerAngle) <= 45) {
                        baseState = BaseState.Forward;
                        continue;
                    }
                    if (IsSleep()) {
                        baseState = BaseState.Forward;
                        sleepingTimeStart = 0;
                        continue;
                    }
                    desiredThrottleInput = -1;
                    desiredBrakeInput = 0;
                    desiredSteerInput = -Mathf.Sign(agent.nextCornerAngle);

                    break;
            }
            break;
        }

        // Applies inputs; with the possibility to smooth them
        ApplyInputs(desiredThrottleInput, desiredBrakeInput, desiredSteerInput);


        // Runs after inputs are applied, whichever state was chosen.
        CarReset();
    }
    #endregion

    #region property funcs
    /// <summary>
    /// Passes destination to the agent and returns whether a path was set. Update calls it each
    /// frame, and VehicleNavigatorManager calls it on its own schedule.
    /// </summary>
    public virtual bool UpdateDestination() {
        return agent.SetDestination(destination);
    }
    #endregion
    #region routines
    /// <summary>
    /// With smoothing on, throttle and brake are damped only toward nonzero targets and drop to 0
    /// at once, while steering is always damped. The damping time grows with the gap to the target:
    /// a throttle gap of 1 takes 0.2 s, a brake gap of 1 takes 0.15 s, and a full steering swing of
    /// 2 takes 0.65 s. The ref velocity fields carry SmoothDamp's state between frames.
    /// </summary>
    protected virtual void ApplyInputs(float desiredThrottleInput, float desiredBrakeInput, float desiredSteerInput) {
        if (smoothInputs) { // either apply directly the inputs or smooth them
            float distanceForValueReach;
            float velDiv;

            #region throttle
            if (desiredThrottleInput != 0.0f) { // we want to speedup as soon we hit the minimum speed boundary
                distanceForValueReach = 1;

                velDiv = Mathf.Abs(controller.throttleInput - desiredThrottleInput);
                float smoothTimeThrottle = velDiv / distanceForValueReach * 0.2f;
                controller.throttleInput = Mathf.SmoothDamp(controller.throttleInput, desiredThrottleInput, ref throttleInputCurrVel, smoothTimeThrottle);
            } else {
                controller.throttleInput = desiredThrottleInput;
            }
            #endregion
            #region brake
            if (desiredBrakeInput > 0.0f) { // we want to brake as soon we hit the minimum speed boundary
                distanceForValueReach = 1;

                velDiv = Mathf.Abs(controller.brakeInput - desiredBrakeInput);
                float smoothTimeBrake = velDiv / distanceForValueReach * 0.15f;
                controller.brakeInput = Mathf.SmoothDamp(controller.brakeInput, desiredBrakeInput, ref brakeInputCurrVel, smoothTimeBrake);
            } else {
                controller.brakeInput = desiredBrakeInput;
            }
            #endregion
            #region steering
            distanceForValueReach = 2;

            velDiv = Mathf.Abs(controller.steerInput - desiredSteerInput);
            float smoothTimeSteering = velDiv / distanceForValueReach * 0.65f;
            controller.steerInput = Mathf.SmoothDamp(controller.steerInput, desiredSteerInput, ref steerInputCurrVel, smoothTimeSteering);
            #endregion
        } else {
            controller.throttleInput = desiredThrottleInput;
            controller.brakeInput = desiredBrakeInput;
            controller.steerInput = desiredSteerInput;
        }
    }

    /// <summary>
    /// A three-step timer on sleepingTimeStart. The first stopped call records Time.time, moving
    /// again clears it, and a call more than one second after the recorded time clears it and
    /// returns true once. The timer changes only on a call, so movement between calls goes unseen.
    /// </summary>
    protected virtual bool IsSleep() {
        // set
        if (stopped && sleepingTimeStart == 0) {
            sleepingTimeStart = Time.time;
        }
        // reset
        else if (!stopped && sleepingTimeStart > 0) {
            sleepingTimeStart = 0;
        }
        // check for delay
        else if (sleepingTimeStart != 0 && Time.time - sleepingTimeStart > sleepingTimeThreshold) {
            sleepingTimeStart = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only sets start; Update's Idle case then switches to Forward on its next pass.
    /// </summary>
    public virtual void StartAI() {
        if (!start) {
            start = true;
        }
    }

    /// <summary>
    /// Returns to Idle, where the car brakes until stopped; does nothing when not started.
    /// </summary>
    public virtual void StopAI() {
        if (start) {
            baseState = BaseState.Idle;
            start = false;
        }
    }

    /// <summary>
    /// resetTime carries over only while the car is under 1.4 speed, not kinematic and rolled
    /// between 60 and 300 degrees about z. Once that lasts past resetTimeout (5 s), pitch and roll
    /// are cleared, yaw is kept and all motion is stopped.
    /// </summary>
    protected virtual void CarReset() {
        // the count starts again whenever the car is not slow and flipped
        float flippedTime = resetTime;
        resetTime = 0;
        if (Mathf.Abs(controller.speed) < 1.4f && rb.isKinematic == false) {
            // flipped
            if (transform.eulerAngles.z < 300) {
                if (transform.eulerAngles.z > 60) {
                    resetTime = flippedTime + Time.deltaTime;
                    if (resetTime > resetTimeout) {
                        // reset to up
                        var temp = transform.rotation;
                        var angles = temp.eulerAngles;
                        angles.x = 0;
                        angles.z = 0;
                        temp.eulerAngles = angles;
                        transform.rotation = temp;
                        // reset velocities
                        rb.velocity = Vector3.zero;
                        rb.angularVelocity = Vector3.zero;

                        resetTime = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Casts forward from agent height, reaching further with speed. On a hit it stores the forward
    /// direction mirrored about the surface normal, which Update compares with the heading. A zero
    /// mask skips all of this and leaves the previous reflection in place.
    /// </summary>
    protected virtual bool WallAvoidance() {
        if (wallAvoidanceMask.value == 0) {
            return false;
        }
        wallAvoidanceReflect = Vector3.zero;
        wallAvoidanceRaycastHit.point = Vector3.zero;

        wallAvoidanceRayLen = wallAvoidanceRayMinLen + wallAvoidanceRayMaxLen * controller.speed / controller.maxSpeedForward;

        wallAvoidanceRay.origin = transform.position + Vector3.up * agent.height;
        wallAvoidanceRay.direction = transform.forward;

        if (Physics.Raycast(wallAvoidanceRay, out wallAvoidanceRaycastHit, wallAvoidanceRayLen, wallAvoidanceMask)) {
            wallAvoidanceReflect = Vector3.Reflect(transform.forward, wallAvoidanceRaycastHit.normal);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Making the body kinematic also stops CarReset from counting. Update keeps writing new inputs
    /// on later frames.
    /// </summary>
    public void Freeze() {
        // vehicle doesn't move at all
        controller.cachedRigidbody.isKinematic = true;
        controller.cachedRigidbody.velocity = Vector3.zero;
        controller.cachedRigidbody.angularVelocity = Vector3.zero;
        // set the EVP input to zero
        controller.throttleInput = 0;
        controller.brakeInput = 0;
        controller.handbrakeInput = 0;
        controller.steerInput = 0;
    }

    /// <summary>
    /// Only restores physics; inputs come from whatever Update writes next.
    /// </summary>
    public void Unfreeze() {
        controller.cachedRigidbody.isKinematic = false;
    }

    #endregion
}
