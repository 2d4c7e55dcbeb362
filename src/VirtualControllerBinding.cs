/*
 * Sets the attached Toggle from ControllerHandler.useVirtualJoystick once, at Start.
 */
using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class VirtualControllerBinding : MonoBehaviour {

    void Start()
    {
        GetComponent<Toggle>().isOn = ControllerHandler.useVirtualJoystick;
    }
}
