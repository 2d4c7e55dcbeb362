// Stand-in for UnityEngine.Input (Unity's engine is absent): keys, named buttons, axes, the mouse and touches,
// all fed by the host between frames. A tap is down for one frame and released the next.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>(), release = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> frameAxes = new HashSet<string>();

        // The input manager's buttons that keys answer as well as the host's button presses.
        static readonly Dictionary<string, KeyCode[]> buttonKeys = new Dictionary<string, KeyCode[]>();

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static int touchCount { get { return 0; } }
        public static Gyroscope gyro { get; } = new Gyroscope();

        public static Touch GetTouch(int index) { return touches[index]; }

        static string Key(KeyCode key) { return "key:" + key; }
        static string Mouse(int button) { return Key(KeyCode.Mouse0 + button); }
        static string Button(string name) { return "button:" + name; }

        public static bool GetKey(KeyCode key) { return held.Contains(Key(key)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(Key(key)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }
        public static bool GetMouseButton(int button) { return held.Contains(Mouse(button)); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(Mouse(button)); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(Mouse(button)); }
        public static bool GetButton(string name) { return Any(held, name); }
        public static bool GetButtonDown(string name) { return Any(down, name); }
        public static bool GetButtonUp(string name) { return Any(up, name); }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        // Whether a named button is held (as a controller's buttons are), for the InControl stand-in.
        internal static bool AnyButtonHeld { get { return held.Any(i => i.StartsWith("button:")); } }

        static bool Any(HashSet<string> set, string button)
        {
            return set.Contains(Button(button)) || (buttonKeys.TryGetValue(button, out var keys) && keys.Any(k => set.Contains(Key(k))));
        }

        public static float GetAxis(string name)
        {
            if (axes.TryGetValue(name, out var value)) return value;
            switch (name)
            {
                case "Horizontal": return KeyAxis(KeyCode.RightArrow, KeyCode.D) - KeyAxis(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return KeyAxis(KeyCode.UpArrow, KeyCode.W) - KeyAxis(KeyCode.DownArrow, KeyCode.S);
            }
            return 0f;
        }

        static float KeyAxis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

        public static KeyCode ParseKey(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true);
        }

        // ---- Host side (not Unity API) ----

        /// <summary>Lets keys answer a named button, as the project's input settings do.</summary>
        public static void MapButton(string name, params KeyCode[] keys) { buttonKeys[name] = keys; }

        /// <summary>Presses a key for one frame.</summary>
        public static void TapKey(KeyCode key) { Tap(Key(key)); }
        /// <summary>Presses a named button (a controller's or the input manager's) for one frame.</summary>
        public static void TapButton(string name) { Tap(Button(name)); }
        /// <summary>Clicks a mouse button: down this frame, up the next.</summary>
        public static void TapMouse(int button) { Tap(Mouse(button)); }
        public static void HoldKey(KeyCode key, bool hold) { Hold(Key(key), hold); }
        public static void HoldMouse(int button, bool hold) { Hold(Mouse(button), hold); }
        public static void MoveMouse(float x, float y) { mousePosition = new Vector3(x, y, 0f); }

        /// <summary>Sets an axis; a one-frame value (such as the scroll wheel) goes back to 0 after the next frame.</summary>
        public static void SetAxis(string name, float value, bool oneFrame = false)
        {
            axes[name] = value;
            if (oneFrame) frameAxes.Add(name);
        }

        static void Tap(string input)
        {
            Hold(input, true);
            release.Add(input);
        }

        static void Hold(string input, bool hold)
        {
            if (hold && held.Add(input)) down.Add(input);
            if (!hold && held.Remove(input)) up.Add(input);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var input in release) Hold(input, false);
            release.Clear();
            foreach (var name in frameAxes) axes.Remove(name);
            frameAxes.Clear();
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); release.Clear(); axes.Clear(); frameAxes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Mouse0, Mouse1, Mouse2,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 gravity { get { return Vector3.down; } }
    }
}
