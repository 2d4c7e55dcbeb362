// Stand-in for the Flurry analytics plug-in (its service can't be had here): each event is written to the log.
using UnityEngine;

public enum LevelEndReason
{
    Quit,
    Retry,
    QuitToMainMenu,
    Complete
}

public static class Flurry
{
    static void LogEvent(string name, object detail)
    {
        Debug.Log("[Flurry] " + name + (detail == null ? "" : ": " + detail));
    }

    public static void LogLevelEnterEvent(string level) { LogEvent("Level enter", level); }
    public static void LogLevelEndEvent(LevelEndReason reason) { LogEvent("Level end", reason); }
    public static void LogLevelSuspendEvent() { LogEvent("Level suspend", null); }
    public static void LogPausePinchLevelEvent() { LogEvent("Pause pinch", null); }
    public static void LogLevelPinchEvent() { LogEvent("Level pinch", null); }
    public static void LogLevelPlaceEvent(GameObject placed) { LogEvent("Level place", placed.name); }
    public static void LogPlayerOutOfBoundsError(Vector3 position) { LogEvent("Player out of bounds", position); }
}
