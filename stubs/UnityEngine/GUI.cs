// Stand-ins for Unity's immediate-mode GUI (Unity's engine is absent): nothing is drawn; OnGUI runs once a frame, as a
// mouse-down or mouse-up event in a frame where the left button goes down or up, else as a repaint. What the scripts
// draw is kept for the host (Shown), with its rect on the screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static Matrix4x4 matrix { get; set; }

        /// <summary>What OnGUI drew this frame, in drawing order (not Unity API).</summary>
        public static readonly List<GUIItem> Shown = new List<GUIItem>();

        public static void DrawTexture(Rect position, Texture image) { Show(position, null, null, image, false); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Show(position, null, null, image, false); }

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
        {
            Show(position, null, null, image, false).texCoords = texCoords;
        }

        // keyboard focus is not kept: controls are only clicked
        public static void SetNextControlName(string name) { }
        public static void FocusControl(string name) { }

        public static void Label(Rect position, string text, GUIStyle style = null) { Show(position, text, style, null, false); }
        public static void Label(Rect position, Texture image, GUIStyle style) { Show(position, null, style, image, false); }

        /// <summary>True when the left mouse button is released over the button.</summary>
        public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(Show(position, text, style, null, true)); }

        // An image button is shown, and clicked by the host, under its tooltip.
        public static bool Button(Rect position, GUIContent content)
        {
            return Pressed(Show(position, content.text != "" ? content.text : content.tooltip, null, content.image, true));
        }

        static bool Pressed(GUIItem item)
        {
            Vector3 mouse = Input.mousePosition;
            return Event.current.type == EventType.MouseUp && item.screenRect.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
        }

        static GUIItem Show(Rect position, string text, GUIStyle style, Texture image, bool button)
        {
            Vector3 min = matrix.MultiplyPoint3x4(new Vector3(position.x, position.y, 0f));
            Vector3 max = matrix.MultiplyPoint3x4(new Vector3(position.xMax, position.yMax, 0f));
            var item = new GUIItem
            {
                text = text, style = style != null ? style.name : "", image = image, button = button,
                screenRect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y),
            };
            Shown.Add(item);
            return item;
        }

        internal static void BeginFrame()
        {
            Shown.Clear();
            matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
            var type = Input.GetMouseButtonDown(0) ? EventType.MouseDown : Input.GetMouseButtonUp(0) ? EventType.MouseUp : EventType.Repaint;
            Event.current = new Event { type = type };
        }
    }

    /// <summary>A label, button or texture that OnGUI drew, with its rect in screen pixels from the top left (not Unity API).</summary>
    public class GUIItem
    {
        public string text, style;
        public Texture image;
        public Rect screenRect, texCoords;
        public bool button;
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { name = other.name; font = other.font; }

        public string name { get; set; } = "";
        public Font font { get; set; }

        /// <summary>The size of the content in pixels, at a plain 10 by 20 pixels a character.</summary>
        public Vector2 CalcSize(GUIContent content) { return new Vector2(10f * content.text.Length, 20f); }
    }

    public class GUIContent
    {
        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image, string tooltip) { text = ""; this.image = image; this.tooltip = tooltip; }
        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; }
    }

    public class Font : Object { }

    public enum ScaleMode { StretchToFill, ScaleToFit }

    public enum EventType { MouseDown, MouseUp, Repaint, Layout }

    public class Event
    {
        public static Event current { get; internal set; } = new Event { type = EventType.Layout };
        public EventType type { get; set; }
    }
}
