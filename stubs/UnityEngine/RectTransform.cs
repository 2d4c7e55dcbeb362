// Stand-in for UnityEngine.RectTransform (Unity's engine is absent): a UI element's anchors and its screen rectangle,
// which takes the place of the object's transform; its world corners are screen pixels, as on an overlay canvas.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Rect rect { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }

        public void GetWorldCorners(Vector3[] corners)
        {
            Vector3 c = transform.position, h = new Vector3(sizeDelta.x * 0.5f, sizeDelta.y * 0.5f, 0f);
            corners[0] = c - h;
            corners[1] = c + new Vector3(-h.x, h.y, 0f);
            corners[2] = c + h;
            corners[3] = c + new Vector3(h.x, -h.y, 0f);
        }
    }
}
