/*
 * Drives blinking lens flares whose peak brightness depends on distance from the main camera. Each
 * frame, Update skips lights beyond the far clip plane or behind the camera. It maps closeness
 * through brightnessAdjust into a peak between the minimum and maximum. It then either switches
 * the flares off once or switches them on and swings them sinusoidally between minBrightness and
 * that peak.
 */
using UnityEngine;

public class TrafficLights : MonoBehaviour
{
    public enum Mode
    {
        Off = 0,
        IntermitentYellow = 1
    }

    public LensFlare[] yellowLights;
    public Mode mode;
    // True at start, so a light that starts in Off switches its flares off once.
    protected bool isOn = true;
    public AnimationCurve brightnessAdjust = AnimationCurve.Linear(0.5f, 0f, 0.8f, 0.5f);
    public float maxBrightness = 30f;
    public float minBrightness = 1f;

    [Header("Intermitent Settings")]
    public float speed = 10f;
    public bool startFirst = true;

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        Camera cam = Camera.main;
        if (cam == null) return;

        float sqrDistance = (transform.position - cam.transform.position).sqrMagnitude;
        // Skipped frames leave the flares at the brightness they last got.
        if (sqrDistance > cam.farClipPlane * cam.farClipPlane) return;
        if (MathHelper.IsBehind(cam.transform, transform.position)) return;

        float brightness = minBrightness;
        if (mode != Mode.Off)
        {
            // Closeness is 1 at the camera and 0 at the far plane. With the default curve, 0.8
            // maps to 0.5, and anything at or below 0.5 maps to 0.
            float closeness = 1f - (transform.position - cam.transform.position).magnitude / cam.farClipPlane;
            closeness = brightnessAdjust.Evaluate(closeness);
            float range = Mathf.Clamp(Mathf.Abs(maxBrightness - minBrightness), minBrightness, maxBrightness);
            // With the defaults, range is 29, so closeness 0.5 gives 1 + 29 × 0.5 = 15.5.
            brightness = minBrightness + range * closeness;
        }

        switch (mode)
        {
            case Mode.Off:
                if (isOn)
                {
                    foreach (LensFlare flare in yellowLights)
                    {
                        flare.enabled = false;
                    }
                    isOn = false;
                }
                break;
            case Mode.IntermitentYellow:
                // Amplitude and center make the sine span exactly minBrightness to brightness; for
                // 15.5 that is ±7.25 around 8.25.
                float amplitude = (brightness - minBrightness) * 0.5f;
                float center = minBrightness + amplitude;
                foreach (LensFlare flare in yellowLights)
                {
                    flare.enabled = true;
                    if (startFirst)
                    {
                        flare.brightness = center + Mathf.Sin(Time.time * speed) * amplitude;
                    }
                    else
                    {
                        // The negated amplitude puts these flares half a cycle out of step with
                        // startFirst lights; at speed 10 a cycle lasts about 0.63 seconds.
                        flare.brightness = center + Mathf.Sin(Time.time * speed) * -amplitude;
                    }
                }
                isOn = true;
                break;
        }
    }
}
