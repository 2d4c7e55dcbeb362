/*
 * Stores a lightmap offset vector and a string identifier on a GameObject.
 */
using UnityEngine;

public class LightmapOffsetInfo : MonoBehaviour
{
    public Vector4 lightmapOffset;
    public string globalIdentifier;
}
