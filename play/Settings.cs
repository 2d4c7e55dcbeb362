// The project's settings as Unity keeps them beside the scenes (layers and the input manager's buttons).
using UnityEngine;

public static class Settings
{
    public static void Apply()
    {
        Input.MapButton("Cancel", KeyCode.Escape);
        Input.MapButton("Submit", KeyCode.Return);
    }
}
