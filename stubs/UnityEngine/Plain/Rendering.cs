// Stand-in for the Unity engine's rendering types (UnityEngine): Renderer, MeshRenderer, Material, Texture, Texture2D,
// Sprite, LOD, LODGroup, LensFlare, LightShadows, Canvas. Plain: nothing is drawn, values are kept.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;

		// No meshes here: an empty box at the object's position.
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite();
		}
	}

	[Serializable]
	public struct LOD
	{
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;
	}

	public class LODGroup : Component
	{
		LOD[] lods = new LOD[0];

		public LOD[] GetLODs() { return (LOD[])lods.Clone(); }

		public void SetLODs(LOD[] lods) { this.lods = (LOD[])lods.Clone(); }

		public void RecalculateBounds() { }
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1f;
	}

	public enum LightShadows
	{
		Hard = 1,
	}

	public class Canvas : Behaviour
	{
	}
}
