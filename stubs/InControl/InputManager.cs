// Stand-in for the InControl plug-in (outside code that can't be had here): the active device is the controller
// that the engine stand-in's Input feeds, its buttons the joystick buttons.
using UnityEngine;

namespace InControl
{
    public static class InputManager
    {
        public static InputDevice ActiveDevice { get; } = new InputDevice();
    }

    public class InputDevice
    {
        public bool AnyButton { get { return Input.AnyButtonHeld; } }
    }
}
