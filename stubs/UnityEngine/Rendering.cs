// Stand-ins for Unity's rendering types (Unity's engine is absent): nothing is drawn. Textures and movies are blank
// placeholders with sizes and lengths; materials keep the values set on them; a camera converts between screen and
// world.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Placeholder rendering types keep the values set on them, and their drawing and shader calls
    /// return with no effect.
    /// </summary>
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }


    public class MovieTexture : Texture
    {
        /// <summary>A blank movie of the given length in seconds (a placeholder for the movie asset).</summary>
        public MovieTexture(float duration, int width = 1280, int height = 720)
        {
            this.duration = duration;
            this.width = width;
            this.height = height;
        }

        public float duration { get; private set; }
        public void Play() { }
    }

    public class Shader : Object
    {
        static readonly List<string> propertyNames = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!propertyNames.Contains(name)) propertyNames.Add(name);
            return propertyNames.IndexOf(name);
        }

        internal static string PropertyName(int id) { return propertyNames[id]; }
        /// <summary>
        /// Both overloads ignore the value, while Unity sets it for all shaders.
        /// </summary>
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalFloat(int id, float value) { }
        public static void WarmupAllShaders() { }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        Material own;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// This shares one field with sharedMaterial, so unlike Unity, reading it never copies the
        /// shared material; it only makes a blank one when none is set.
        /// </summary>
        public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
        public Material sharedMaterial { get { return own; } set { own = value; } }
        internal override void Renew() { if (own != null) own = new Material(own); }
    }

    public class Projector : Behaviour { }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }

        /// <summary>Renders the camera now: nothing is drawn, but the scripts on it hear OnPostRender.</summary>
        public void Render() { Engine.PostRender(this); }

        static Camera cached;

        static bool IsMain(Camera c) { return c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera"; }

        public static Camera main
        {
            get
            {
                if (!IsMain(cached)) cached = Object.FindObjectsOfType<Camera>().FirstOrDefault(IsMain);
                return cached;
            }
        }

        public int eventMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)System.Math.Tan(fieldOfView * 0.5f * System.Math.PI / 180.0); }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f, h = HalfHeight(p.z);
            return transform.position + transform.rotation * new Vector3(nx * h * aspect, ny * h, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(local.z);
            return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), transform.forward);
            Vector3 far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1f));
            // Unity starts a perspective ray on the near clip plane, but here it starts at the
            // camera's position.
            return new Ray(transform.position, far - transform.position);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
