/// <summary>
/// Sends a message to the Unity console only in debug builds or when the persisted "Debug" setting
/// is true, which is read only for non-debug builds.
/// </summary>
public class Log
{
    public static void Debug(object message)
    {
        if (UnityEngine.Debug.isDebugBuild || PersistenceManager.Configuration.GetBool("Debug", false))
        {
            UnityEngine.Debug.Log(message);
        }
    }
}
