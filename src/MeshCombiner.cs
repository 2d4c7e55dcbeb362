/*
 * Merges the child meshes under this object into one static mesh on a new child GameObject, then
 * optionally removes the source filters and renderers or the source objects. Awake builds the
 * target object inactive, and then CombineMeshes fills and activates it. Nothing happens if the
 * per-instance flag or the global switch is off.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class MeshCombiner : Script
{
    /// <summary>Set this to true to enable mesh combining (recommended default). Set this to false
    ///       to disable mesh combining entirely (for debugging).</summary>
    public static bool combiningEnabled = true;

    /// <summary>
    /// Chooses what is removed from the source meshes once they are combined.
    /// </summary>
    public enum Destoy
    {
        Nothing,
        FiltersAndRenderers,
        GameObjects
    }

    public Destoy destroy = Destoy.FiltersAndRenderers;

    /// <summary>The name of the mesh object created by this script.</summary>
    public string meshName;

    /// <summary>The material the new mesh should use.</summary>
    public Material material;

    public bool combine = true;

    public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;

    /// <summary>A reference to the container for the combined mesh.</summary>
    private GameObject meshObject;

    private void Awake()
    {
        if (!combine || !combiningEnabled)
        {
            return;
        }

        meshObject = CreateMeshObject(meshName, material);
        CombineMeshes();
    }

    private void CombineMeshes()
    {
        // Inactive objects are skipped, so the still-inactive target object is not gathered into
        // its own combine.
        var meshFilters = GetComponentsInChildren<MeshFilter>();
        var combine = new CombineInstance[meshFilters.Length];

        for (var i = 0; i < meshFilters.Length; ++i)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            // World matrices bake each part's placement into the vertices; the new object sits at
            // the world origin, so the parts appear where they were.
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
        }

        var targetFilter = meshObject.GetComponent<MeshFilter>();
        targetFilter.mesh = new Mesh();
        targetFilter.mesh.CombineMeshes(combine);
        meshObject.SetActive(true);

        switch (destroy)
        {
            case Destoy.FiltersAndRenderers:

                // Only the two components are removed; the GameObjects and any other components
                // remain.
                foreach (var go in meshFilters.Select((MeshFilter m) => m.gameObject))
                {
                    Destroy(go.GetComponent<MeshFilter>());
                    Destroy(go.GetComponent<MeshRenderer>());
                }

                break;
            case Destoy.GameObjects:

                foreach (var go in meshFilters.Select((MeshFilter m) => m.gameObject))
                {
                    Destroy(go);
                }

                break;
            default:
                break;
        }
    }

    private GameObject CreateMeshObject(string name, Material material)
    {
        var meshObject = new GameObject(name, typeof (MeshFilter), typeof (MeshRenderer));

        var meshRenderer = meshObject.GetComponent<MeshRenderer>();
        meshRenderer.material = material;
        meshRenderer.shadowCastingMode = shadowCastingMode;

        meshObject.transform.parent = Transform;
        // It stays hidden until CombineMeshes has given it a mesh.
        meshObject.SetActive(false);
        meshObject.isStatic = true;

        return meshObject;
    }
}
