/*
 * Turns a car object into one of several configured variants and drives its per-frame visuals.
 * Awake caches the vehicle components. SetMode then destroys or disables the components a mode
 * does not need, trims LOD levels and sets up police lights, siren and the map marker. Update
 * drives the brake lights and the damage smoke from controller input and mesh damage. The static
 * helpers create a car locally or through Photon. InitializeCar then loads its GameSettings entry
 * before calling SetMode, because the mode setup reads isPoliceCar from that entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EVP;

public class Car : MonoBehaviour
{
    public enum CarClass
    {
        A,
        B,
        C
    }
    public enum Mode
    {
        None,
        Player,
        Police,
        Thief,
        Garage,
        Remote,
        Race
    }

    public enum GameState
    {
        Unlocked,
        Locked
    }

    /// <summary>
    /// Raised from OnCollisionEnter with this car as the sender, so one handler can serve several
    /// cars.
    /// </summary>
    public delegate void OnCollisionEvent(Car sender, Collision collision);
    /// <summary>
    /// Stays null until something subscribes; OnCollisionEnter checks for null before invoking.
    /// </summary>
    public OnCollisionEvent onCollisionEnter;

    [Header("Car Settings")]
    [Space(5)]
    public Mode mode = Mode.None;
    public GameObject carInterior;
    /// <summary>
    /// Only takes effect in Player mode, because that is the only mode that fills the lods list
    /// OnCameraChanged walks.
    /// </summary>
    public bool hideMeshInInteriorCam = false;
    public Camera rearViewCamera;
    /// <summary>
    /// SwitchBrakeLights dereferences every element every frame, so no entry may be null.
    /// </summary>
    public LensFlare[] brakeLights;

    [Header("Police Settings")]
    [Space(5)]
    public LensFlare[] policeLights;
    public AudioSource policeSiren;
    /// <summary>
    /// Only processed by OnCameraChanged when carInterior is assigned. Null entries are skipped.
    /// </summary>
    public MeshRenderer[] policeRenderersHideOnAttachCamera;

    [Header("Car Effects")]
    [Space(5)]
    public ParticleSystem engineDamageParticleSystem;

    [Header("Race")]
    [Space(5)]
    public Transform positionSensorTransform;
    /// <summary>
    /// Filled by InitializeCar, by Unlock, or with a fresh default in Awake when a mode is preset.
    /// The read-only properties below dereference it, so reading them before any assignment throws.
    /// </summary>
    public GameSettings.CarGameSetting gameSetting { get; private set; }
    public GameState currentState { get { return gameSetting.currentState; } }
    public bool isPoliceCar { get { return gameSetting.isPoliceCar; } }
    public int credits { get { return gameSetting.credits; } }
    public string prefabName { get { return gameSetting.name; } }
    public int index { get { return gameSetting.index; } }
    public CarClass carClass { get { return gameSetting.carClass; } }

    public VehicleETCInput input { get; set; }
    public VehicleController controller { get; private set; }
    public VehicleAudio vehicleAudio { get; private set; }
    public VehicleDamage damage { get; private set; }
    public RigidbodyPause rigidbodyPause { get; private set; }
    public VehicleCameraController cameraController { get; private set; }
    public MapMarker mapMarker { get; private set; }
    public Radar.RadarMarker radarMarker { get; set; }

    public VehiclePoliceAI policeAI { get; private set; }
    public VehicleThiefAI thiefAI { get; private set; }
    public VehicleRaceDriverAI raceDriverAI { get; private set; }
    public VehicleNetworkTestAI ntTestAI { get; private set; }
    public VehicleNavMeshAgent agent { get; private set; }
    public VehicleHealth health { get; private set; }

    public PhotonView photonView { get; private set; }
    public CarPhotonViewController carPhotonViewManager { get; private set; }

    /// <summary>
    /// speed takes the absolute value, so reversing still reports a positive number.
    /// </summary>
    public float currentGear { get { return vehicleAudio.simulatedGear; } }
    public float engineRPM { get { return vehicleAudio.simulatedEngineRpm; } }
    public float speed { get { return Mathf.Abs(controller.speed); } }
    /// <summary>
    /// Returns the controller's maxDriveForce, not an RPM value read from the audio simulation.
    /// </summary>
    public float maxEngineRPM { get { return controller.maxDriveForce; } }

    /// <summary>
    /// Saved by RearViewCamera so RestoreCurrentCamera can re-enable the same camera later.
    /// </summary>
    private Camera currentCamera;
    /// <summary>
    /// Only built in Player mode and null otherwise. OnCameraChanged checks it before hiding the
    /// exterior meshes.
    /// </summary>
    private List<GameObject> lods;

    /// <summary>
    /// Components that are not present are cached as null, and most later uses test for that. The
    /// camera controller is looked up scene-wide rather than on this object.
    /// </summary>
    private void Awake()
    {
        controller = GetComponent<VehicleController>();
        vehicleAudio = GetComponent<VehicleAudio>();
        damage = GetComponent<VehicleDamage>();
        rigidbodyPause = GetComponent<RigidbodyPause>();
        cameraController = FindObjectOfType<VehicleCameraController>();
        mapMarker = GetComponent<MapMarker>();
        policeAI = GetComponent<VehiclePoliceAI>();
        thiefAI = GetComponent<VehicleThiefAI>();
        raceDriverAI = GetComponent<VehicleRaceDriverAI>();
        ntTestAI = GetComponent<VehicleNetworkTestAI>();
        agent = GetComponentInChildren<VehicleNavMeshAgent>();
        health = GetComponent<VehicleHealth>();
        photonView = GetComponent<PhotonView>();
        carPhotonViewManager = GetComponent<CarPhotonViewController>();

        // A preset mode means no prefab name is known yet, so a default settings object stands in
        // for GameSettings until InitializeCar replaces it.
        if (mode != Mode.None)
        {
            gameSetting = new GameSettings.CarGameSetting();

            // Without this flag a preset police car would skip the siren and light setup in
            // ConfigMode.
            if (mode == Mode.Police)
            {
                gameSetting.isPoliceCar = true;
            }

            SetMode(mode);
        }

        // Makes sure the smoke is off at start, for example if the particle system is set to play
        // on awake.
        StopEffects();
    }

    /// <summary>
    /// Paired with OnDisable, so SetMode's deactivate/reactivate cycle removes and re-adds the
    /// health handler. This leaves a single subscription and re-shows the markers after
    /// reconfiguration.
    /// </summary>
    private void OnEnable()
    {
        if (health != null)
        {
            health.onDecrease += Health_OnDecrease;
        }

        if (mapMarker != null)
        {
            mapMarker.Show();
        }

        if (radarMarker != null)
        {
            // Assumes an assigned radarMarker always carries a marker object.
            radarMarker.marker.gameObject.SetActive(true);
        }
    }

    private void OnDisable()
    {
        if (health != null)
        {
            health.onDecrease -= Health_OnDecrease;
        }

        if (mapMarker != null)
        {
            mapMarker.Hide();
        }

        if (radarMarker != null)
        {
            radarMarker.marker.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// The brake lights come on when either the brake or the handbrake input is above zero.
    /// </summary>
    private void Update()
    {
        SwitchBrakeLights((controller.brakeInput > 0) || (controller.handbrakeInput > 0));
        DamageEffects();
    }

    /// <summary>
    /// The object is deactivated while components are destroyed and reactivated afterwards, so
    /// OnDisable and OnEnable run around the change. The field is written before ConfigMode because
    /// ConfigMode switches on it.
    /// </summary>
    public void SetMode(Mode mode)
    {
        gameObject.SetActive(false);
        this.mode = mode;
        ConfigMode();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Each branch destroys what its mode does not use. Destroy is permanent, so a later SetMode
    /// cannot bring those components back. Destroy also takes effect at the end of the frame, so
    /// the cached references stay usable until then. None has no case, so it only turns off the
    /// brake lights and applies the FX preference.
    /// </summary>
    private void ConfigMode()
    {
        SwitchBrakeLights(false);

        switch (mode)
        {
            // Garage strips AI, health, damage, audio, networking, markers and named child
            // objects, leaving a static display model.
            case Mode.Garage:
                if (agent != null)
                {
                    // The navigation agent lives on a child, so its whole GameObject goes rather
                    // than just the component.
                    Destroy(agent.gameObject);
                }

                if (policeAI != null)
                {
                    Destroy(policeAI);
                }

                if (thiefAI != null)
                {
                    Destroy(thiefAI);
                }

                if (raceDriverAI != null)
                {
                    Destroy(raceDriverAI);
                }

                if (ntTestAI != null)
                {
                    Destroy(ntTestAI);
                }

                if (health != null)
                {
                    Destroy(health);
                }

                if (mapMarker != null)
                {
                    Destroy(mapMarker);
                }

                if (carInterior != null)
                {
                    Destroy(carInterior);
                }

                if (rearViewCamera != null)
                {
                    Destroy(rearViewCamera.gameObject);
                }

                if (rigidbodyPause != null)
                {
                    Destroy(rigidbodyPause);
                }

                if (damage != null)
                {
                    Destroy(damage);
                }

                if (vehicleAudio)
                {
                    Destroy(vehicleAudio);
                }

                VehicleTireEffects tireEffects = GetComponent<VehicleTireEffects>();
                if (tireEffects != null)
                {
                    Destroy(tireEffects);
                }

                VehicleViewConfig viewConfig = GetComponent<VehicleViewConfig>();
                if (viewConfig != null)
                {
                    Destroy(viewConfig);
                }

                VehicleVisuals visuals = GetComponent<VehicleVisuals>();
                if (visuals != null)
                {
                    Destroy(visuals);
                }

                // FindChild only searches direct children by exact name, so these names must match
                // the hierarchy spelling as written.
                Transform bkLigths = transform.FindChild("BrakeLigths");
                if (bkLigths != null)
                {
                    Destroy(bkLigths.gameObject);
                }

                Transform driverFrontPivot = transform.FindChild("DriverFrontPivot");
                if (driverFrontPivot != null)
                {
                    Destroy(driverFrontPivot.gameObject);
                }

                Transform audio = transform.FindChild("Audio");
                if (audio != null)
                {
                    Destroy(audio.gameObject);
                }

                if (carPhotonViewManager != null)
                {
                    Destroy(carPhotonViewManager);
                }

                if (photonView != null)
                {
                    Destroy(photonView);
                }

                // Keeping only LOD 0 with a transition height of 0 means the full-detail mesh is
                // never swapped or culled. Every other level's renderers are destroyed.
                LODGroup[] LODgroups = GetComponentsInChildren<LODGroup>();
                foreach (LODGroup g in LODgroups)
                {
                    SetLODs(g, new int[] { 0 }, new float[] { 0f });
                    g.RecalculateBounds();
                }

                // Police cars on display show their lights but stay silent.
                if (isPoliceCar)
                {
                    StopPoliceSiren();
                    TurnOnPoliceLights();
                }

                if (engineDamageParticleSystem != null)
                {
                    Destroy(engineDamageParticleSystem.gameObject);
                }

                // Freezing X and Z stops the car from sliding off its spot. Vertical movement and
                // rotation stay free.
                controller.cachedRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;

                break;
            // Player keeps damage, audio, the rear camera and networking. The agent is only
            // deactivated, and the interior stays hidden until the attached camera is used.
            case Mode.Player:
                if (agent != null)
                {
                    agent.gameObject.SetActive(false);
                }

                if (policeAI != null)
                {
                    Destroy(policeAI);
                }

                if (thiefAI != null)
                {
                    Destroy(thiefAI);
                }

                if (raceDriverAI != null)
                {
                    Destroy(raceDriverAI);
                }

                if (health != null)
                {
                    Destroy(health);
                }

                if (carInterior != null)
                {
                    carInterior.gameObject.SetActive(false);
                }

                // The kept LOD objects are recorded so OnCameraChanged can hide the exterior when
                // hideMeshInInteriorCam is set.
                lods = new List<GameObject>();
                LODgroups = GetComponentsInChildren<LODGroup>();
                foreach (LODGroup g in LODgroups)
                {
                    SetLODs(g, new int[] { 0 }, new float[] { 0f });
                    lods.Add(g.gameObject);
                    g.RecalculateBounds();
                }

                if (rearViewCamera != null)
                {
                    rearViewCamera.enabled = false;
                }

                if (isPoliceCar)
                {
                    StopPoliceSiren();
                    // A player police car starts with the siren and lights off; TogglePoliceSiren
                    // turns them on.
                    TurnOffPoliceLights();
                }

                mapMarker.isPlayer = true;
                break;
            // Police keeps policeAI, health, the agent and audio. Thief and Race follow the same
            // pattern but each keeps its own AI instead.
            case Mode.Police:

                if (thiefAI != null)
                {
                    Destroy(thiefAI);
                }

                if (raceDriverAI != null)
                {
                    Destroy(raceDriverAI);
                }

                if (ntTestAI != null)
                {
                    Destroy(ntTestAI);
                }

                if (carInterior != null)
                {
                    Destroy(carInterior);
                }

                if (rearViewCamera != null)
                {
                    Destroy(rearViewCamera.gameObject);
                }

                if (damage != null)
                {
                    Destroy(damage);
                }

                VehicleViewConfig viewConfig2 = GetComponent<VehicleViewConfig>();
                if (viewConfig2 != null)
                {
                    Destroy(viewConfig2);
                }

                VehicleVisuals visuals2 = GetComponent<VehicleVisuals>();
                if (visuals2 != null)
                {
                    Destroy(visuals2);
                }

                Transform driverFrontPivot1 = transform.FindChild("DriverFrontPivot");
                if (driverFrontPivot1 != null)
                {
                    Destroy(driverFrontPivot1.gameObject);
                }

                if (carPhotonViewManager != null)
                {
                    Destroy(carPhotonViewManager);
                }

                if (photonView != null)
                {
                    Destroy(photonView);
                }

                
                LODgroups = GetComponentsInChildren<LODGroup>();
                foreach (LODGroup g in LODgroups)
                {
                    // Worked example for a five-level group: levels 0 and 1 lose their renderers.
                    // Former level 2 becomes the first level and is used above 5% screen height,
                    // level 3 between 5% and 2%, and level 4 below 2%. Because the last height is
                    // 0, the car is never culled.
                    SetLODs(g, new int[] { 2, 3, 4 }, new float[] { 0.05f, 0.02f, 0f });
                    g.RecalculateBounds();
                }

                if (isPoliceCar)
                {
                    StopPoliceSiren();
                    // AI police cars start silent and dark; TogglePoliceSiren is the way to switch
                    // them on.
                    TurnOffPoliceLights();
                }


                mapMarker.isPlayer = false;
                break;
            // Thief drops policeAI but keeps thiefAI, health and the agent. It otherwise strips
            // the same set as Police.
            case Mode.Thief:

                if (policeAI != null)
                {
                    Destroy(policeAI);
                }

                if (raceDriverAI != null)
                {
                    Destroy(raceDriverAI);
                }

                if (ntTestAI != null)
                {
                    Destroy(ntTestAI);
                }

                if (carInterior != null)
                {
                    Destroy(carInterior);
                }

                if (rearViewCamera != null)
                {
                    Destroy(rearViewCamera.gameObject);
                }

                if (damage != null)
                {
                    Destroy(damage);
                }

                VehicleViewConfig viewConfig3 = GetComponent<VehicleViewConfig>();
                if (viewConfig3 != null)
                {
                    Destroy(viewConfig3);
                }

                VehicleVisuals visuals3 = GetComponent<VehicleVisuals>();
                if (visuals3 != null)
                {
                    Destroy(visuals3);
                }

                Transform driverFrontPivot2 = transform.FindChild("DriverFrontPivot");
                if (driverFrontPivot2 != null)
                {
                    Destroy(driverFrontPivot2.gameObject);
                }

                if (carPhotonViewManager != null)
                {
                    Destroy(carPhotonViewManager);
                }

                if (photonView != null)
                {
                    Destroy(photonView);
                }

                LODgroups = GetComponentsInChildren<LODGroup>();
                foreach (LODGroup g in LODgroups)
                {
                    SetLODs(g, new int[] { 2, 3, 4 }, new float[] { 0.05f, 0.02f, 0f });
                    g.RecalculateBounds();
                }

                if (isPoliceCar)
                {
                    StopPoliceSiren();
                    TurnOffPoliceLights();
                }
                
                mapMarker.isPlayer = false;
                break;
            // Remote removes AI, health, damage and rigidbodyPause but keeps the Photon components
            // and audio, so another client drives this car.
            case Mode.Remote:
                if (agent != null)
                {
                    Destroy(agent.gameObject);
                }

                if (policeAI != null)
                {
                    Destroy(policeAI);
                }

                if (thiefAI != null)
                {
                    Destroy(thiefAI);
                }

                if (raceDriverAI != null)
                {
                    Destroy(raceDriverAI);
                }

                if (ntTestAI != null)
                {
                    Destroy(ntTestAI);
                }

                if (health != null)
                {
                    Destroy(health);
                }

                if (carInterior != null)
                {
                    Destroy(carInterior);
                }

                if (rearViewCamera != null)
                {
                    Destroy(rearViewCamera.gameObject);
                }

                if (rigidbodyPause != null)
                {
                    Destroy(rigidbodyPause);
                }

                if (damage != null)
                {
                    Destroy(damage);
                }

                VehicleViewConfig viewConfig4 = GetComponent<VehicleViewConfig>();
                if (viewConfig4 != null)
                {
                    Destroy(viewConfig4);
                }

                VehicleVisuals visuals4 = GetComponent<VehicleVisuals>();
                if (visuals4 != null)
                {
                    Destroy(visuals4);
                }

                Transform driverFrontPivot4 = transform.FindChild("DriverFrontPivot");
                if (driverFrontPivot4 != null)
                {
                    Destroy(driverFrontPivot4.gameObject);
                }

                LODgroups = GetComponentsInChildren<LODGroup>();
                foreach (LODGroup g in LODgroups)
                {
                    SetLODs(g, new int[] { 2, 3, 4 }, new float[] { 0.05f, 0.02f, 0f });
                    g.RecalculateBounds();
                }

                if (isPoliceCar)
                {
                    StopPoliceSiren();
                    TurnOffPoliceLights();
                }

                mapMarker.isPlayer = false;
                break;
            // Race keeps raceDriverAI, health and the agent, and removes the other AI and the
            // networking.
            case Mode.Race:

                if (policeAI != null)
                {
                    Destroy(policeAI);
                }

                if (thiefAI != null)
                {
                    Destroy(thiefAI);
                }

                if (ntTestAI != null)
                {
                    Destroy(ntTestAI);
                }

                if (carInterior != null)
                {
                    Destroy(carInterior);
                }

                if (rearViewCamera != null)
                {
                    Destroy(rearViewCamera.gameObject);
                }

                if (damage != null)
                {
                    Destroy(damage);
                }

                VehicleViewConfig viewConfig5 = GetComponent<VehicleViewConfig>();
                if (viewConfig5 != null)
                {
                    Destroy(viewConfig5);
                }

                VehicleVisuals visuals5 = GetComponent<VehicleVisuals>();
                if (visuals5 != null)
                {
                    Destroy(visuals5);
                }

                Transform driverFrontPivot5 = transform.FindChild("DriverFrontPivot");
                if (driverFrontPivot5 != null)
                {
                    Destroy(driverFrontPivot5.gameObject);
                }

                if (carPhotonViewManager != null)
                {
                    Destroy(carPhotonViewManager);
                }

                if (photonView != null)
                {
                    Destroy(photonView);
                }

                LODgroups = GetComponentsInChildren<LODGroup>();
                foreach (LODGroup g in LODgroups)
                {
                    SetLODs(g, new int[] { 2, 3, 4 }, new float[] { 0.05f, 0.02f, 0f });
                    g.RecalculateBounds();
                }

                if (isPoliceCar)
                {
                    StopPoliceSiren();
                    TurnOffPoliceLights();
                }

                mapMarker.isPlayer = false;
                break;
        }

        // When the effects preference is off, the ground material manager is disabled on the
        // controller.
        if (!PlayerPrefsObject.enableFX())
        {
            VehicleControllerHelper.SetGroundMaterialManager(controller, false);
        }

        // Asks Unity to release assets no longer referenced after the destroys above. This runs on
        // every mode change.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Walks every LOD level. A level whose index appears in indexLODs is kept and gets the height
    /// at the same position in the parallel array; other levels have their renderer objects
    /// destroyed. Example: a three-level group with {2,3,4} keeps only level 2 at 0.05, so below 5%
    /// screen height the car is culled. Indices beyond the group's level count are ignored.
    /// </summary>
    private void SetLODs(LODGroup lodGroup, int[] indexLODs, float[] screenRelativeTransitionHeights)
    {
        LOD[] lODs = lodGroup.GetLODs();

        List<LOD> newLODs = new List<LOD>();

        for (int i = 0; i < lODs.Length; i++)
        {
            int index = System.Array.IndexOf(indexLODs, i);
            if (index > -1)
            {
                // LOD is a struct, but writing through the array element changes the copy held in
                // lODs, which is then added to the new list.
                lODs[i].screenRelativeTransitionHeight = screenRelativeTransitionHeights[index];
                newLODs.Add(lODs[i]);
            }

            for (int j = 0; j < lODs[i].renderers.Length; j++)
            {
                // The whole GameObject of each dropped renderer is destroyed, not just the
                // renderer component.
                if (index <= -1)
                    Destroy(lODs[i].renderers[j].gameObject);
            }
        }

        // Kept levels stay in their original order. LODGroup expects descending transition
        // heights, so the supplied heights must also descend.
        lodGroup.SetLODs(newLODs.ToArray());
    }

    /// <summary>
    /// Has no effect in modes that destroyed the damage component.
    /// </summary>
    public void Repair()
    {
        if (damage != null)
        {
            damage.Repair();
        }
    }

    public bool collectableIsDone { get; private set; }
    public int collectableRemainingItems { get; private set; }
    public int collectableTotalItems { get; private set; }

    /// <summary>
    /// Switching to AttachTo shows the interior, hides the exterior LOD objects when
    /// hideMeshInInteriorCam is set, and hides the listed police renderers. Any other camera mode
    /// reverses all three.
    /// </summary>
    public void OnCameraChanged(VehicleCameraController.Mode mode)
    {
        if (carInterior != null)
        {
            carInterior.SetActive(cameraController.mode == VehicleCameraController.Mode.AttachTo);

            if (hideMeshInInteriorCam && lods != null)
            {
                foreach (GameObject lod in lods)
                {
                    lod.SetActive(!(cameraController.mode == VehicleCameraController.Mode.AttachTo));
                }
            }

            foreach (MeshRenderer r in policeRenderersHideOnAttachCamera)
            {
                if (r != null)
                {
                    r.enabled = !(cameraController.mode == VehicleCameraController.Mode.AttachTo);
                }
            }
        }

        // Lights follow the siren: when it plays, they go off for the attached camera and come
        // back for any other mode. A silent siren leaves the lights as they are.
        if (isPoliceCar)
        {
            if (cameraController != null && cameraController.mode == VehicleCameraController.Mode.AttachTo && IsPoliceSirenPlaying())
            {
                TurnOffPoliceLights();
            }
            else if (IsPoliceSirenPlaying())
            {
                TurnOnPoliceLights();
            }
        }
    }

    /// <summary>
    /// SetActive is only called when the state actually differs, so the per-frame call from Update
    /// costs little when nothing changes.
    /// </summary>
    private void SwitchBrakeLights(bool on)
    {
        foreach (LensFlare lensFlare in brakeLights)
        {
            if (lensFlare.gameObject.activeSelf != on)
            {
                lensFlare.gameObject.SetActive(on);
            }
        }
    }

    /// <summary>
    /// The guard keeps a second call from overwriting currentCamera while the rear camera is
    /// already showing. Camera.main is read before it is disabled.
    /// </summary>
    public void RearViewCamera()
    {
        if (rearViewCamera != null && rearViewCamera.isActiveAndEnabled == false)
        {
            currentCamera = Camera.main;

            currentCamera.enabled = false;

            rearViewCamera.enabled = true;
        }
    }

    /// <summary>
    /// RearViewCamera must have run first. Otherwise currentCamera is still null and enabling it
    /// throws.
    /// </summary>
    public void RestoreCurrentCamera()
    {
        if (rearViewCamera != null)
        {
            currentCamera.enabled = true;
            rearViewCamera.enabled = false;
        }
    }

    /// <summary>
    /// In the attached camera mode this returns without changes. OnCameraChanged turns the lights
    /// on when that view is left while the siren plays.
    /// </summary>
    public void TurnOnPoliceLights()
    {
        if (policeLights == null)
        {
            return;
        }

        if (cameraController != null && cameraController.mode == VehicleCameraController.Mode.AttachTo)
        {
            return;
        }

        foreach (LensFlare lensFlare in policeLights)
        {
            if (!lensFlare.gameObject.activeSelf)
            {
                lensFlare.gameObject.SetActive(true);
            }
        }
    }

    public void TurnOffPoliceLights()
    {
        if (policeLights == null)
        {
            return;
        }

        foreach (LensFlare lensFlare in policeLights)
        {
            if (lensFlare.gameObject.activeSelf)
            {
                lensFlare.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns false when no siren source is assigned, so callers treat a car without a siren as
    /// silent.
    /// </summary>
    public bool IsPoliceSirenPlaying()
    {
        if (policeSiren != null)
        {
            return policeSiren.isPlaying;
        }

        return false;
    }

    /// <summary>
    /// The isPlaying check prevents restarting the clip when the siren is already sounding.
    /// </summary>
    public void PlayPoliceSiren()
    {
        if (policeSiren != null)
        {
            if (!policeSiren.isPlaying)
            {
                policeSiren.Play();
            }
        }
    }

    public void StopPoliceSiren()
    {
        if (policeSiren != null)
        {
            if (policeSiren.isPlaying)
            {
                policeSiren.Stop();
            }
        }
    }

    /// <summary>
    /// A Unity physics message forwarded to subscribers of onCollisionEnter.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (onCollisionEnter != null)
        {
            onCollisionEnter(this, collision);
        }
    }

    /// <summary>
    /// With no argument the siren is toggled. False forces it off, true forces it on, and lights
    /// follow the siren.
    /// </summary>
    public void TogglePoliceSiren(bool? enable = null)
    {
        // Trace: null while playing turns off, null while silent turns on, false turns off. True
        // fails this test and reaches the second branch because enable.Value is true.
        if ((enable == null && IsPoliceSirenPlaying()) || (enable != null && !enable.Value))
        {
            StopPoliceSiren();
            TurnOffPoliceLights();

            // Only the owner of the Photon view forwards the new siren state, so copies on other
            // clients do not send it back.
            if (carPhotonViewManager != null && carPhotonViewManager.photonView.isMine)
            {
                carPhotonViewManager.TogglePoliceSiren(false);
            }
        }
        else if (!IsPoliceSirenPlaying() || (enable != null && enable.Value))
        {
            PlayPoliceSiren();
            TurnOnPoliceLights();

            if (carPhotonViewManager != null && carPhotonViewManager.photonView.isMine)
            {
                carPhotonViewManager.TogglePoliceSiren(true);
            }
        }
    }

    #region Static Methods

    /// <summary>
    /// The resource path comes from the prefab's name. The spawned object is placed again locally,
    /// and then InitializeCar runs with the prefab name rather than the clone's name.
    /// </summary>
    public static Car InstantiateNetworkCar(Car carPrefab, Mode mode, Vector3 position, Quaternion rotation)
    {
        string path = GameSettings.GetCarResourcePath(carPrefab.name);

        GameObject item = PhotonNetwork.Instantiate(path, position, rotation, 0);
        Car instantiatedCar = item.GetComponent<Car>();

        instantiatedCar.transform.position = position;
        instantiatedCar.transform.rotation = rotation;

        InitializeCar(ref instantiatedCar, carPrefab.name, mode);

        return instantiatedCar;
    }

    /// <summary>
    /// Places the car at the world origin with no rotation and no parent.
    /// </summary>
    public static Car InstantiateCar(Car carPrefab, Mode mode)
    {
        return InstantiateCar(carPrefab, mode, Vector3.zero, Quaternion.identity);
    }

    /// <summary>
    /// The parent is assigned after positioning. The Transform.parent setter keeps the world
    /// position, so the car stays where it was placed.
    /// </summary>
    public static Car InstantiateCar(Car carPrefab, Mode mode, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        Car instantiatedCar = Instantiate(carPrefab);
        instantiatedCar.transform.position = position;
        instantiatedCar.transform.rotation = rotation;

        if (parent != null)
        {
            instantiatedCar.transform.parent = parent;
        }

        InitializeCar(ref instantiatedCar, carPrefab.name, mode);

        return instantiatedCar;
    }

    /// <summary>
    /// The order matters: the settings must be loaded before SetMode, because ConfigMode reads
    /// isPoliceCar from them.
    /// </summary>
    public static void InitializeCar(ref Car instantiatedCar, string prefabName, Mode mode)
    {
        GameObjectHelper.RemoveCloneInName(instantiatedCar);

        instantiatedCar.gameSetting = GameSettings.GetCarSetting(prefabName);
        instantiatedCar.SetMode(mode);
    }

    /// <summary>
    /// Replaces the settings with the ones GameSettings returns. The result reports whether the
    /// state is now Unlocked.
    /// </summary>
    public bool Unlock()
    {
        gameSetting = GameSettings.UnlockCar(gameSetting.name);
        return currentState == GameState.Unlocked;
    }

    #endregion

    /// <summary>
    /// Only Police and Thief cars react. They destroy the damage component, so this is their smoke
    /// trigger. Example: health 49 starts the smoke, health 50 does not. Nothing here stops it
    /// again.
    /// </summary>
    private void Health_OnDecrease(VehicleHealth health)
    {
        if (mode == Mode.Police || mode == Mode.Thief)
        {
            float limit = 50;

            if (health.currentHealth < limit)
            {
                PlayEffects();
            }
        }
    }

    /// <summary>
    /// Respects the effects preference. Play(true) also starts child particle systems.
    /// </summary>
    public void PlayEffects()
    {
        if (!PlayerPrefsObject.enableFX())
        {
            return;
        }

        if (engineDamageParticleSystem != null && !engineDamageParticleSystem.isPlaying)
        {
            engineDamageParticleSystem.Play(true);
        }
    }

    public void StopEffects()
    {
        if (engineDamageParticleSystem != null && engineDamageParticleSystem.isPlaying)
        {
            engineDamageParticleSystem.Stop(true);
        }
    }

    /// <summary>
    /// Lets DamageEffects call Play and Stop only when meshDamage crosses 1.5, not every frame.
    /// Example: 1.6 starts the smoke and sets the flag; falling back to 1.5 stops it and clears the
    /// flag.
    /// </summary>
    bool playingEffects = false;
    /// <summary>
    /// Only acts in modes that keep the damage component (Player, or no mode), so it never competes
    /// with Health_OnDecrease.
    /// </summary>
    private void DamageEffects()
    {
        if (damage != null)
        {
            if (!playingEffects && damage.meshDamage > 1.5f)
            {
                PlayEffects();
                playingEffects = true;
            }
            else if (playingEffects && damage.meshDamage <= 1.5f)
            {
                StopEffects();
                playingEffects = false;
            }
        }
    }

    /// <summary>
    /// Moves the car, zeroes its velocities and clears every driver input, so it does not keep
    /// coasting or steering from before the reset.
    /// </summary>
    public void ResetCar(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
        controller.cachedRigidbody.velocity = Vector3.zero;
        controller.cachedRigidbody.angularVelocity = Vector3.zero;
        controller.throttleInput = 0f;
        controller.brakeInput = 0f;
        controller.handbrakeInput = 0f;
        controller.steerInput = 0f;

        StartCoroutine(ResetCamera());
    }

    /// <summary>
    /// Yielding null delays the camera reset by one frame, so it runs after the car has been moved.
    /// It assumes a camera controller was found in Awake.
    /// </summary>
    IEnumerator ResetCamera()
    {
        yield return null;
        cameraController.ResetCamera();
    }
}
