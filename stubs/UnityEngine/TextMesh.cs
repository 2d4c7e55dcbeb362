// Stand-in for UnityEngine.TextMesh (Unity's engine is absent): a text in the world that keeps its text, size and anchor; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
    }

    public enum TextAnchor { UpperLeft, LowerLeft }
}
