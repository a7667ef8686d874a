/*
 * Tracks health between 0 and maxHealth and mirrors its fraction into an optional UI image fill.
 * onDecrease is raised on every hit, and onDie whenever health ends at 0. Start caches the
 * reciprocal of maxHealth before Reset refills health, so currentNormalizedHealth reads 0 before
 * Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleHealth : MonoBehaviour {
    public delegate void OnDecreaseEvent(VehicleHealth health);
    public OnDecreaseEvent onDecrease;
    public OnDecreaseEvent onDie;

    #region properties
    #region getter, setter
    public float currentHealth { get; protected set; }
    public float currentNormalizedHealth { get { return currentHealth * invMaxHealth; } }
    #endregion

    #endregion 

    public Image healthBarImage;

    public float maxHealth = 100;

    private float invMaxHealth;

    #region unity func
    void Start() {
        invMaxHealth = 1 / maxHealth;
        Reset();
    }
    #endregion

    public void Reset() {
        currentHealth = maxHealth;
        if (healthBarImage != null) {
            healthBarImage.fillAmount = currentNormalizedHealth;
        }
    }
    /// <summary>
    /// Takes damage as a fraction of maxHealth; e.g. 0.25 on 100 removes 25, and values outside
    /// 0..1 are clamped.
    /// </summary>
    public bool NormalizedDecrease(float value) {
        return Decrease(Mathf.Clamp01(value) * maxHealth);
    }
    /// <summary>
    /// Returns true whenever health ends at 0, so each further hit on a dead vehicle raises onDie
    /// again.
    /// </summary>
    public bool Decrease(float value) {
        currentHealth = Mathf.Clamp(currentHealth - value, 0, maxHealth);
        if (healthBarImage != null) {
            healthBarImage.fillAmount = currentNormalizedHealth;
        }
        if (onDecrease != null) {
            onDecrease(this);
        }
        if (currentHealth <= 0) {
            if (onDie != null) {
                onDie(this);
            }
            return true;
        } else {
            return false;
        }
    }
}
