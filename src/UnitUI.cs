/*
 * Each time it is enabled, turns the Toggle on only when the stored unit equals this toggle's unit
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitUI : MonoBehaviour {

    public MathHelper.Unit unit;
    protected Toggle toggle;
    protected virtual void OnEnable()
    {
        toggle = GetComponent<Toggle>();
        toggle.isOn = PlayerPrefsObject.unit() == (int)unit;
    }


}
