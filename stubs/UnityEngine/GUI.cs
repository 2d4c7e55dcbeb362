// Stand-ins for Unity's immediate-mode GUI (Unity's engine is absent): nothing is drawn; OnGUI runs once a frame
// as a repaint event.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public static Matrix4x4 matrix { get; set; }

        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }

        internal static void BeginFrame()
        {
            Event.current = new Event { type = EventType.Repaint };
        }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public enum EventType { MouseDown, MouseUp, Repaint, Layout }

    public class Event
    {
        public static Event current { get; internal set; } = new Event { type = EventType.Layout };
        public EventType type { get; set; }
    }
}
