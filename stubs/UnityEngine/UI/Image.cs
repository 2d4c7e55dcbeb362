// Stand-in for UnityEngine.UI.Image and UnityEngine.Sprite (Unity's engine is absent): nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }
}
