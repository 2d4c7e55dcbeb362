/*
 * Holds per-object lightmap settings: a lightmap-only flag plus atlas scale and offset vectors.
 */
using UnityEngine;

public class LightmapAdjuster : MonoBehaviour
{
    public bool lightmapOnly;

    public bool adjustLightmapAtlas;

    public Vector2 lightmapAtlasScale = new Vector2();

    public Vector2 lightmapAtlasOffset = new Vector2();
}
