// Stand-in for UnityEngine.GUITexture (Unity's engine is absent; removed in later Unity): a flat screen texture with a colour; nothing is drawn.
namespace UnityEngine
{
    public class GUITexture : Behaviour
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }
}
