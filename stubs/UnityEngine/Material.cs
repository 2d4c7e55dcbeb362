// Stand-in for UnityEngine.Material (Unity's engine is absent): nothing is drawn; a material keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Vector4> values = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { }
        /// <summary>
        /// The shader is ignored in this stub, unlike Unity, where the material takes its
        /// properties and defaults from the shader.
        /// </summary>
        public Material(Shader shader) { }

        public Material(Material source)
        {
            values = new Dictionary<string, Vector4>(source.values);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return textures.TryGetValue("_MainTex", out var t) ? t : null; } set { textures["_MainTex"] = value; } }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

        static string Name(int id) { return Shader.PropertyName(id); }
        Vector4 Get(string name, Vector4 otherwise) { return values.TryGetValue(name, out var v) ? v : otherwise; }

        public float GetFloat(string name) { return Get(name, new Vector4(0f, 0f, 0f, 0f)).x; }
        public void SetFloat(string name, float value) { values[name] = new Vector4(value, 0f, 0f, 0f); }
        public Color GetColor(string name) { var v = Get(name, new Vector4(1f, 1f, 1f, 1f)); return new Color(v.x, v.y, v.z, v.w); }
        public Color GetColor(int id) { return GetColor(Name(id)); }
        public void SetColor(string name, Color value) { values[name] = new Vector4(value.r, value.g, value.b, value.a); }
        public void SetColor(int id, Color value) { SetColor(Name(id), value); }
        public Vector4 GetVector(int id) { return Get(Name(id), new Vector4(1f, 1f, 0f, 0f)); }
        public void SetVector(int id, Vector4 value) { values[Name(id)] = value; }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        /// <summary>
        /// True here only for a property that has been set on this material, unlike Unity, which
        /// answers whether the material's shader declares the property.
        /// </summary>
        public bool HasProperty(string name) { return values.ContainsKey(name) || textures.ContainsKey(name); }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out var t) ? t : null; }
        public Vector2 GetTextureOffset(string name) { var v = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); return new Vector2(v.z, v.w); }
        public void SetTextureOffset(string name, Vector2 value) { var v = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); values[name + "_ST"] = new Vector4(v.x, v.y, value.x, value.y); }
        public void SetTextureScale(string name, Vector2 value) { var v = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); values[name + "_ST"] = new Vector4(value.x, value.y, v.z, v.w); }
        public Vector2 GetTextureScale(string name) { var v = Get(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); return new Vector2(v.x, v.y); }
    }
}
