using UnityEngine;

public class PoliceLights : MonoBehaviour 
{
	public float startRange = 10f;
	public float endRange = 50f;
	public float speed = 20f;
	public bool startFirst = true;

	/// <summary>
	/// The flare brightness swings from the offset toward endRange, or toward startRange when
	/// startFirst is off. With the defaults 10 and 50, the range is 20 around an offset of 30.
	/// </summary>
	protected float oscilationRange;
	protected float oscilationOffset;
	protected float sqrtDistance;
	protected float currAngle;
	protected float defaultBrighness;
	protected Transform camTr;
	protected Transform tr;
	protected LensFlare lensFlare;
	protected int direction = 1;

	protected float sqrtCamFarClipPlane;

	protected virtual void Awake()
	{
		lensFlare = GetComponent<LensFlare>();
		defaultBrighness = lensFlare.brightness;
		tr = GetComponent<Transform>();
		camTr = Camera.main.transform;

		sqrtCamFarClipPlane = Camera.main.farClipPlane * Camera.main.farClipPlane;
	}

	protected virtual void OnEnable()
	{
		oscilationRange = (endRange - startRange) * 0.5f;
		oscilationOffset = oscilationRange + startRange;
		currAngle = 0f;
		direction = 1;
		lensFlare.brightness = defaultBrighness;
	}

	protected virtual void Update()
	{
		sqrtDistance = (tr.position - camTr.position).sqrMagnitude;
		// Lights beyond the far clip plane, or behind the camera, keep their last brightness and
		// their phase, and pick up again where they stopped.
		if(sqrtDistance > sqrtCamFarClipPlane)
		{
			return;
		}

		if(MathHelper.IsBehind(camTr, tr.position))
		{
			return;
		}

		if(direction == 1)
		{
			currAngle += Time.deltaTime * speed;
			currAngle = Mathf.Clamp(currAngle, 0f, 90f);
			if(currAngle >= 90f)
			{
				direction = -1;
			}
		}
		else
		{
			currAngle -= Time.deltaTime * speed;
			currAngle = Mathf.Clamp(currAngle, 0f, 90f);
			if(currAngle <= 0f)
			{
				direction = 1;
			}
		}

		if(startFirst)
		{
			// The phase runs 0..90 degrees, turned to radians for Sin, so each sweep follows one
			// smooth quarter wave.
			lensFlare.brightness = oscilationOffset + Mathf.Sin(currAngle * Mathf.Deg2Rad) * oscilationRange;
		}
		else
		{
			// A negated range puts this light out of phase with lights that have startFirst set,
			// so the two alternate.
			lensFlare.brightness = oscilationOffset + Mathf.Sin(currAngle * Mathf.Deg2Rad) * -oscilationRange;
		}
	}
}
