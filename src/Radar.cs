/*
 * Keeps UI arrows on a radar pointing at tracked world transforms. AddMarker clones an Image for
 * each target and parents it here. Every frame, Update measures each target's flat heading from
 * the main camera, clamps it to the front half, and places the arrow on a circle or along a
 * horizontal bar. Entries whose target has been destroyed are dropped during that same loop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(RawImage))]
public class Radar : MonoBehaviour
{
	public Image markerTemplate;
	public bool radial = true;
	private List<RadarMarker> markers = new List<RadarMarker>();
	private RawImage baseImage;
	private Vector3 relativeToTr;
	private float angleToTr;
	private float radius;
	private Transform tr;
	
	private RadarMarker marker;
	
	void Awake() { baseImage = GetComponent<RawImage> (); }

	void Update()
	{
		if (tr == null){
			tr = Camera.main.transform;
		}
		for (int i = 0; i < markers.Count; i++) 
		{
			marker = markers[i];
			if (marker.tr != null) 
			{
				relativeToTr = marker.tr.position - tr.position;
				// Zeroing y measures the heading in the ground plane, so targets above or below
				// the camera don't skew the angle.
				relativeToTr.y = 0;
				angleToTr = MathHelper.SignedAngle (tr.forward, relativeToTr);
				// Clamping to ±90 pins a target behind the camera to the left or right edge, so it
				// doesn't wrap around.
				angleToTr = Mathf.Clamp (angleToTr, -90f, 90f);
				if (radial) {
					radius = (baseImage.rectTransform.rect.height + marker.marker.rectTransform.rect.height);
					// Rotates right by 90 minus the angle about z. Angle 0 puts the marker
					// straight up, +90 puts it at the right and -90 at the left, at a radius of
					// the base height plus the marker height.
					marker.marker.rectTransform.anchoredPosition3D = Quaternion.Euler(0,0,-angleToTr + 90f) * Vector3.right * radius;
					// Sets the marker's right axis to its position turned 90°, so the marker lies
					// tangent to the circle.
					marker.marker.rectTransform.right = Quaternion.Euler(0,0,90f) * (marker.marker.rectTransform.anchoredPosition3D - Vector3.zero);
				} else {
					float maxDst = baseImage.rectTransform.rect.width * 0.5f;
					marker.marker.rectTransform.anchoredPosition3D = Vector3.right * MathHelper.NormalizeAngle(angleToTr,90f) * maxDst;
				}
				
			} else {
				GameObject.Destroy(marker.marker.gameObject);
				// A destroyed target compares equal to null in Unity. RemoveAt shifts later
				// entries down, so i-- makes the loop revisit this index.
				markers.RemoveAt(i);
				i--;
			}
		}
	}
	
	public RadarMarker AddMarker(Transform t){ return AddMarker(t,markerTemplate); }
	public RadarMarker AddMarker(Transform t, Image image)
	{
		// One entry per transform: a repeat call returns the existing marker and does not clone
		// again.
		if (!markers.Exists (m => m.tr == t)) {
			RadarMarker rm = new RadarMarker { tr = t, marker = GameObject.Instantiate<Image> (image) };
			rm.marker.transform.position = Vector3.zero;
			rm.marker.transform.rotation = Quaternion.identity;
			rm.marker.transform.SetParent (transform);
			rm.marker.rectTransform.anchoredPosition3D = Vector3.zero;
			// Activated explicitly, so the template itself may stay inactive.
			rm.marker.gameObject.SetActive (true);
			markers.Add (rm);
			return rm;
		}
		return markers.Find (m => m.tr == t);
	}

	public void RemoveMarker(Transform t)
	{
		RadarMarker rm = markers.Find (m => m.tr == t);
		if (rm!=null){
			markers.Remove (rm);
			GameObject.Destroy (rm.marker.gameObject);
		}
	}

	public void ShowMarker(Transform t)
	{
		RadarMarker rm = markers.Find (m => m.tr == t);
		if (rm != null && !rm.marker.gameObject.activeSelf) {
			rm.marker.gameObject.SetActive (true);
		}
	}

	public void HideMarker(Transform t)
	{
		RadarMarker rm = markers.Find (m => m.tr == t);
		if (rm != null && rm.marker.gameObject.activeSelf) {
			rm.marker.gameObject.SetActive (false);
		}
	}

	public void Show(){ gameObject.SetActive (true); }
	public void Hide() { gameObject.SetActive (false); }

	public class RadarMarker {
		public Transform tr;
		public Image marker;
	}
}
