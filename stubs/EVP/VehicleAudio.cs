// Stand-in for EVP's VehicleAudio (vehicle physics plug-in): no sound; derives a simulated gear and
// engine rpm from the vehicle's speed each frame.
using UnityEngine;

namespace EVP
{
	public class VehicleAudio : MonoBehaviour
	{
		public int gearCount = 5;
		public float engineIdleRpm = 600.0f;
		public float engineMaxRpm = 6000.0f;

		VehicleController m_vehicle;
		int m_gear;
		float m_engineRpm;

		public int simulatedGear { get { return m_gear; } }
		public float simulatedEngineRpm { get { return m_engineRpm; } }

		void Update ()
		{
			if (m_vehicle == null) m_vehicle = GetComponent<VehicleController>();
			if (m_vehicle == null || m_vehicle.maxSpeedForward <= 0.0f) return;

			float ratio = Mathf.Clamp01(Mathf.Abs(m_vehicle.speed) / m_vehicle.maxSpeedForward) * gearCount;
			m_gear = m_vehicle.speed < -0.1f ? -1 : Mathf.Clamp(Mathf.FloorToInt(ratio) + 1, 1, gearCount);
			float inGear = m_gear > 0 ? ratio - (m_gear - 1) : ratio;
			m_engineRpm = Mathf.Lerp(engineIdleRpm, engineMaxRpm, Mathf.Clamp01(inGear));
		}
	}
}
