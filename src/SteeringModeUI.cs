/*
 * Each time it is enabled, sets the sibling Dropdown's index to the stored steering mode as an
 * int.
 */
using UnityEngine;
using UnityEngine.UI;

public class SteeringModeUI : MonoBehaviour
{
    protected Dropdown dropdown;
    protected virtual void OnEnable()
    {
        dropdown = GetComponent<Dropdown>();
        dropdown.value = (int)PlayerPrefsObject.steeringMode();
    }


}
