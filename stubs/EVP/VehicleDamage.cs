// Stand-in for EVP's VehicleDamage (vehicle physics plug-in): no mesh deformation; impacts reported
// by the physics engine add to meshDamage, Repair clears it.
using UnityEngine;

namespace EVP
{
	public class VehicleDamage : MonoBehaviour
	{
		public float damagePerImpactSpeed = 0.1f;

		float m_meshDamage;

		public float meshDamage { get { return m_meshDamage; } }

		public void Repair ()
		{
			m_meshDamage = 0.0f;
		}

		void OnCollisionEnter (Collision collision)
		{
			m_meshDamage += collision.relativeVelocity.magnitude * damagePerImpactSpeed;
		}
	}
}
