// Stand-ins for UnityEngine.Mesh, MeshFilter, MeshRenderer and CombineInstance (Unity's engine is absent): nothing is
// drawn; a mesh keeps its vertices, and combining meshes puts their vertices, moved by their matrices, into one.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public void CombineMeshes(CombineInstance[] combine)
        {
            var all = new List<Vector3>();
            foreach (var part in combine)
                if (part.mesh != null)
                    foreach (var v in part.mesh.vertices) all.Add(part.transform.MultiplyPoint3x4(v));
            vertices = all.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class MeshRenderer : Renderer
    {
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
