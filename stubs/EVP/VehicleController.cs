// Stand-in for EVP's VehicleController (vehicle physics plug-in): plain, keeps the inputs, limits and
// aids the game's scripts set; speed is read back from the rigidbody. No physics simulation.
using UnityEngine;

namespace EVP
{
	[RequireComponent(typeof(Rigidbody))]
	public class VehicleController : MonoBehaviour
	{
		public enum CenterOfMassMode { Parametric }

		public float maxSpeedForward = 27.0f;
		public float maxSpeedReverse = 12.0f;
		public float maxDriveForce = 2000.0f;
		public float maxSteerAngle = 35.0f;
		public float tireFriction = 1.0f;
		public float forceCurveShape = 0.5f;
		public float rollingResistance = 10.0f;
		public float aeroDrag = 0.0f;
		public float aeroDownforce = 1.0f;
		public float antiRoll = 0.2f;
		public float maxDriveSlip = 4.0f;
		public float driveForceToMaxSlip = 1000.0f;
		public float driveBalance = 0.5f;
		public float brakeBalance = 0.5f;
		public float tireFrictionBalance = 0.5f;
		public float aeroBalance = 0.5f;
		public float handlingBias = 0.5f;

		public CenterOfMassMode centerOfMassMode = CenterOfMassMode.Parametric;
		public float centerOfMassPosition = 0.5f;
		public float centerOfMassHeightOffset = 0.0f;

		public bool tractionControl = false;
		public float tractionControlRatio = 1.0f;
		public bool brakeAssist = false;
		public float brakeAssistRatio = 1.0f;
		public bool steeringLimit = false;
		public float steeringLimitRatio = 0.5f;
		public bool steeringAssist = false;
		public float steeringAssistRatio = 0.5f;
		public bool disallowRuntimeChanges = false;

		[Range(-1, 1)] public float steerInput = 0.0f;
		[Range(-1, 1)] public float throttleInput = 0.0f;
		[Range(0, 1)] public float brakeInput = 0.0f;
		[Range(0, 1)] public float handbrakeInput = 0.0f;

		// Made accessible in the project's copy of the plug-in (VehicleControllerHelper writes it).
		public GroundMaterialManager m_groundMaterialManager;

		Rigidbody m_rigidbody;
		WheelData[] m_wheelData = new WheelData[0];

		public Rigidbody cachedRigidbody
		{
			get
			{
				if (m_rigidbody == null) m_rigidbody = GetComponent<Rigidbody>();
				return m_rigidbody;
			}
		}

		// Forward speed in m/s (negative when reversing).
		public float speed
		{
			get
			{
				Rigidbody rb = cachedRigidbody;
				return rb != null ? Vector3.Dot(rb.velocity, transform.forward) : 0.0f;
			}
		}

		public float steerAngle { get { return Mathf.Clamp(steerInput, -1.0f, 1.0f) * maxSteerAngle; } }

		public WheelData[] wheelData { get { return m_wheelData; } }
	}
}
