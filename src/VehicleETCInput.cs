using System;
using UnityEngine;
using UnityEngine.Events;
using EVP;

/// <summary>
/// The player's input bridge from the on-screen controls of the joystick kit to the target vehicle
/// controller. Steering comes from the joystick axis or from the left and right buttons, as the
/// steering mode says; the camera button cycles the camera modes and the rear view button reports
/// its press and release.
/// </summary>
public class VehicleETCInput : MonoBehaviour {

	public enum SteeringMode {
		Joystick,
		Buttons
	}

	[Serializable]
	public class CameraChangedEvent : UnityEvent<VehicleCameraController.Mode> { }

	[Header("Controls")]
	[Space(5)]
	public string steerAxis = "Steering";
	public string steerLeftButton = "Left";
	public string steerRightButton = "Right";
	public string throttleButton = "Throttle";
	public string brakeButton = "Brake";
	public string handbrakeButton = "Handbrake";
	public string cameraButton = "Camera";
	public string rearViewButton = "RearView";

	[Tooltip("Shown in Joystick steering mode")]
	public GameObject joystickControls;
	[Tooltip("Shown in Buttons steering mode")]
	public GameObject buttonsControls;

	public VehicleCameraController cameraController;

	public CameraChangedEvent onCameraChanged = new CameraChangedEvent();
	public UnityEvent onRearViewPress = new UnityEvent();
	public UnityEvent onRearViewUp = new UnityEvent();

	public bool disabledCarControls { get; set; }

	private SteeringMode steeringMode;
	private VehicleController target;

	// Below this speed and input the brake button reverses, as a car's pedals do once stopped.
	const float minSpeed = 0.1f;
	const float minInput = 0.1f;

	public void SetTarget(VehicleController controller) {
		target = controller;
	}

	public void SetSteeringMode(SteeringMode mode) {
		steeringMode = mode;
		if (joystickControls != null) {
			joystickControls.SetActive(mode == SteeringMode.Joystick);
		}
		if (buttonsControls != null) {
			buttonsControls.SetActive(mode == SteeringMode.Buttons);
		}
	}

	void Update() {
		if (ETCInput.GetButtonDown(cameraButton)) {
			NextCameraMode();
		}
		if (ETCInput.GetButtonDown(rearViewButton)) {
			onRearViewPress.Invoke();
		}
		if (ETCInput.GetButtonUp(rearViewButton)) {
			onRearViewUp.Invoke();
		}

		if (target == null || disabledCarControls) {
			return;
		}

		float steer;
		if (steeringMode == SteeringMode.Joystick) {
			steer = ETCInput.GetAxis(steerAxis);
		} else {
			steer = (ETCInput.GetButton(steerRightButton) ? 1f : 0f) - (ETCInput.GetButton(steerLeftButton) ? 1f : 0f);
		}
		float forward = ETCInput.GetButton(throttleButton) ? 1f : 0f;
		float reverse = ETCInput.GetButton(brakeButton) ? 1f : 0f;

		float throttle = 0f;
		float brake = 0f;
		if (target.speed > minSpeed) {
			throttle = forward;
			brake = reverse;
		} else if (reverse > minInput) {
			throttle = -reverse;
		} else if (forward > minInput) {
			// Rolling backwards, the throttle button brakes first.
			if (target.speed < -minSpeed) {
				brake = forward;
			} else {
				throttle = forward;
			}
		}

		target.steerInput = Mathf.Clamp(steer, -1f, 1f);
		target.throttleInput = throttle;
		target.brakeInput = brake;
		target.handbrakeInput = ETCInput.GetButton(handbrakeButton) ? 1f : 0f;
	}

	void NextCameraMode() {
		if (cameraController == null) {
			cameraController = FindObjectOfType<VehicleCameraController>();
		}
		cameraController.NextCameraMode();
		onCameraChanged.Invoke(cameraController.mode);
	}
}
