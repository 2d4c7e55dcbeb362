// Stand-ins for UnityEngine.Application, AsyncOperation, Screen, Cursor, QualitySettings and SystemInfo
// (Unity's engine is absent): a desktop player whose scenes the host registers with Engine.AddScene.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every message logged through Debug.</summary>
        public static event LogCallback logMessageReceived;

        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The platform the player runs on; the host is a desktop player, a test may say otherwise.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        [Obsolete] public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        [Obsolete] public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoadAsync(name); }
        public static void Quit() { Engine.Quit(); }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public class AsyncOperation : YieldInstruction
    {
        internal readonly string scene;

        internal AsyncOperation(string scene) { this.scene = scene; }

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Screen
    {
        // The player keeps the screen mode in PlayerPrefs, under Unity's keys.
        const string WIDTH = "Screenmanager Resolution Width", HEIGHT = "Screenmanager Resolution Height", FULL = "Screenmanager Is Fullscreen mode";

        /// <summary>
        /// This stub reads the width and height from PlayerPrefs, with 1280 by 720 as defaults,
        /// where Unity reports the actual size of the window in pixels.
        /// </summary>
        public static int width { get { return PlayerPrefs.GetInt(WIDTH, 1280); } }
        public static int height { get { return PlayerPrefs.GetInt(HEIGHT, 720); } }
        public static bool fullScreen { get { return PlayerPrefs.GetInt(FULL, 1) == 1; } set { PlayerPrefs.SetInt(FULL, value ? 1 : 0); } }
        public static int sleepTimeout { get; set; }

        /// <summary>
        /// This stub gives a fixed list of four modes, unlike Unity, which lists the modes the
        /// monitor supports.
        /// </summary>
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1280, height = 800, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int w, int h, bool full)
        {
            PlayerPrefs.SetInt(WIDTH, w);
            PlayerPrefs.SetInt(HEIGHT, h);
            fullScreen = full;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This stub always gives false, where Unity reports whether the device has a gyroscope.
        /// </summary>
        public static bool supportsGyroscope { get { return false; } }
    }
}
