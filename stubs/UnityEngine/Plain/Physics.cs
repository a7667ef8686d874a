// Stand-in for the Unity engine's physics (UnityEngine): Physics, GeometryUtility, Collider, BoxCollider, Collision,
// Rigidbody. Plain: no simulation runs, raycasts hit nothing, bodies keep the values they are given.
using System;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera) { return new Plane[6]; }

		// Nothing is culled.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) { return true; }
	}

	public class Collider : Component
	{
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), size); } }
	}

	// What a collision callback receives; the physics engine is not simulated, so tests build one.
	public class Collision
	{
		public Collision(GameObject gameObject, Vector3 relativeVelocity, Collider collider = null)
		{
			this.gameObject = gameObject;
			this.relativeVelocity = relativeVelocity;
		}

		public GameObject gameObject { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionZ = 8,
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public float mass = 1f;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
	}
}
