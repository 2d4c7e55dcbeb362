// The project's settings as Unity keeps them beside the scenes (layers and the input manager's buttons).
using UnityEngine;

public static class Settings
{
    public static void Apply()
    {
        Input.MapButton("Cancel", KeyCode.Escape);
        Input.MapButton("Submit", KeyCode.Return);
        Input.MapButton("Interact", KeyCode.Space);
        Input.MapButton("Pause", KeyCode.Escape);
        Input.MapButton("Fast Forward", KeyCode.F);
        Input.MapButton("Mouse Move", KeyCode.Mouse0);
        LayerMask.SetLayerName(8, "Solid Object");
        LayerMask.SetLayerName(25, "AirCollider");
        LayerMask.SetLayerName(27, "MovementPlane");
        LayerMask.SetLayerName(28, "GadgetTrigger");
        LayerMask.SetLayerName(30, "Safezone");
    }
}
