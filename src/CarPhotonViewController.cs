/*
 * Keeps a car in step across a Photon network session. On the owning client, OnPhotonSerializeView
 * writes the car's local position, rotation, rigidbody velocity and four control inputs. Every
 * other client reads the same values in the same order, keeps the latest state with a timestamp
 * and sets the rigidbody velocity right away. On those clients FixedUpdate eases the car toward a
 * position extrapolated from that state, and Update feeds the received inputs to the car
 * controller. OnPhotonInstantiate sets up copies owned by other clients for the map and radar, and
 * two RPC pairs pass siren and pause state to the other clients.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
[RequireComponent(typeof(Car))]
public class CarPhotonViewController : Photon.PunBehaviour, IPunObservable
{
    // -------------------------------------------------------------------
    // Private Members
    // -------------------------------------------------------------------

    private Car car;
    /// <summary>
    /// Used on both sides: its velocity is sent and received, and its drag is raised on remote
    /// copies.
    /// </summary>
    private Rigidbody rb;
    private Transform tr;
    /// <summary>
    /// The latestCorrect fields hold the last received state and are the base for extrapolation in
    /// FixedUpdate; they keep their default values until the first message arrives.
    /// </summary>
    private Vector3 latestCorrectPos;
    private Quaternion latestCorrectRot;
    private Vector3 latestCorrectVel;
    /// <summary>
    /// Time.time when the last state arrived; the time since then scales the received velocity.
    /// </summary>
    private float lastMessageTime;
    private Vector3 predictedPosition;
    private Vector3 syncPosition;
    private Quaternion syncRotation;
    private Vector3 syncVelocity;
    private float syncThrottleInput;
    private float syncBrakeInput;
    private float syncSteerInput;
    private float syncHandbrakeInput;
    private bool syncSiren;
    private float lerpSpeed;
    /// <summary>
    /// Found once in Awake and used by OnPhotonInstantiate to place map and radar markers.
    /// </summary>
    private Gameplay gameplay;

    // -------------------------------------------------------------------
    // Unity delegates methods
    // -------------------------------------------------------------------

    void Awake()
    {
        car = GetComponent<Car>();
        rb = GetComponent<Rigidbody>();
        tr = GetComponent<Transform>();
        gameplay = FindObjectOfType<Gameplay>();
    }

    void FixedUpdate()
    {
        // if we own this player character, return (no need to synchronize ourself)
        // if we are not connected, return
        if (photonView.isMine || !PhotonNetwork.connected)
        {
            return;
        }

        // Figure out where the player should be right now, approximately, based on
        // where they where when we got the last update and how long ago that was.
        // To do that we use our Velocity times the seconds since last update
        predictedPosition = latestCorrectPos + latestCorrectVel * ( Time.time - lastMessageTime);
        // Predicted position example: last position (0,0,0), velocity (10,0,0), message 0.5 s ago
        // gives (5,0,0). The blend factor is fixedDeltaTime * 2, so with a 0.02 s step each
        // physics step closes 4% of the gap instead of snapping.
        tr.position = Vector3.Lerp(tr.position, predictedPosition, Time.fixedDeltaTime * 2f);
        // Rotation is not extrapolated; it only eases toward the last received rotation at the
        // same rate.
        tr.rotation = Quaternion.Slerp(tr.rotation, latestCorrectRot, Time.fixedDeltaTime * 2f);
    }

    void Update()
    {
        // if we own this player character, return (no need to synchronize ourself)
        // if we are not connected, return
        if (photonView.isMine || !PhotonNetwork.connected)
        {
            return;
        }

        // Apply received player control input
        car.controller.throttleInput = syncThrottleInput;
        car.controller.brakeInput = syncBrakeInput;
        car.controller.steerInput = syncSteerInput;
        car.controller.handbrakeInput = syncHandbrakeInput;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // isWriting is true on the owner. The read branch must deserialize the same seven values
        // in the same order, or every field after a mismatch gets the wrong data.
        if (stream.isWriting)
        {
            // We own this player: send the others our data
            Vector3 position = tr.localPosition;
            Quaternion rotation = tr.localRotation;
            Vector3 velocity = rb.velocity;
            float throttle = car.controller.throttleInput;
            float brake = car.controller.brakeInput;
            float steer = car.controller.steerInput;
            float handbrake = car.controller.handbrakeInput;
            stream.Serialize(ref position);
            stream.Serialize(ref rotation);
            stream.Serialize(ref velocity);
            stream.Serialize(ref throttle);
            stream.Serialize(ref brake);
            stream.Serialize(ref steer);
            stream.Serialize(ref handbrake);
        }
        else
        {
            // Network player, receive data
            syncPosition = Vector3.zero;
            syncRotation = Quaternion.identity;
            syncVelocity = Vector3.zero;
            syncThrottleInput = 0f;
            syncBrakeInput = 0f;
            syncSteerInput = 0f;
            syncHandbrakeInput = 0f;
            stream.Serialize(ref syncPosition);
            stream.Serialize(ref syncRotation);
            stream.Serialize(ref syncVelocity);
            stream.Serialize(ref syncThrottleInput);
            stream.Serialize(ref syncBrakeInput);
            stream.Serialize(ref syncSteerInput);
            stream.Serialize(ref syncHandbrakeInput);
            latestCorrectPos = syncPosition;
            latestCorrectRot = syncRotation;
            latestCorrectVel = syncVelocity;
            // Setting the velocity at once lets physics carry the remote car between messages,
            // alongside the easing in FixedUpdate.
            rb.velocity = latestCorrectVel;
            lastMessageTime = Time.time;
        }
    }

    public override void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // Only copies owned by other clients are turned into remote cars; the owner's own car is
        // left as it is.
        if (!photonView.isMine)
        {
            car.RemoveCloneInName();
            Car.InitializeCar(ref car, car.name, Car.Mode.Remote);
            car.mapMarker.isPlayer = false;
            car.mapMarker.IntantiateMarker(gameplay.driverCarMarker, gameplay.map);
            car.radarMarker = gameplay.radar.AddMarker(car.transform);
            // Drag becomes drag² × 2: drag 1 gives 2 and drag 2 gives 8, while drag 0.25 falls to
            // 0.125.
            rb.drag = rb.drag * rb.drag * 2f;
        }
    }

    public void TogglePoliceSiren(bool enable)
    {
        // PhotonTargets.Others sends the RPC only to other clients, so it does not toggle the
        // siren on the sender.
        photonView.RPC("TogglePoliceSirenRPC", PhotonTargets.Others, enable);
    }

    [PunRPC]
    public void TogglePoliceSirenRPC(bool enable)
    {
        car.TogglePoliceSiren(enable);
    }

    public void Paused(bool paused)
    {
        photonView.RPC("PausedRPC", PhotonTargets.Others, paused);
    }

    [PunRPC]
    public void PausedRPC(bool paused)
    {
        // On other clients this car's object is deactivated while paused and reactivated
        // afterwards.
        if (paused)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
