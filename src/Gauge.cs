/*
 * Turns a UI needle to show the player car's engine RPM as a fraction of its maximum, easing
 * toward the target angle each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gauge : MonoBehaviour {
    public Gameplay gameplay;
    public float angleOffset = -45f;
    public float fromAngle = 210f;
    public float toAngle = -30f;
    public float slerpSpeed = 10f;
    public RectTransform arrow;

    private Car playerCar;

    private Vector3 eulerOffset;
    private Vector3 eulerAngles;

    private float t;
    private float a;
    private Quaternion r;

    private void Start () {
        eulerOffset = new Vector3 (0, 0, angleOffset);
        // The starting turn is fromAngle plus the offset: 210 - 45 = 165 degrees with the
        // defaults.
        eulerAngles = new Vector3 (0, 0, fromAngle);
        eulerAngles += eulerOffset;
        arrow.Rotate (eulerAngles);
    }

    /// <summary>
    /// Polls gameplay until a player car exists. For example, RPM at half of the maximum gives a =
    /// Lerp(210, -30, 0.5) = 90, so the needle aims at 90 - 45 = 45 degrees.
    /// </summary>
    private void Update () {
        if (playerCar == null) {
            playerCar = gameplay.playerCar;

            if (playerCar == null) return;
        }

        t = Mathf.Clamp01 (playerCar.engineRPM / playerCar.maxEngineRPM);

        a = Mathf.Lerp (fromAngle, toAngle, t);

        eulerAngles.z = a + eulerOffset.z;

        r = Quaternion.Euler (eulerAngles);

        arrow.rotation = Quaternion.Slerp (arrow.rotation, r, slerpSpeed * Time.deltaTime);
    }
}
