// Stand-in for the Bloom image effect of Unity's Standard Assets: keeps its intensity; nothing is rendered, so the
// effect passes its source image on unchanged.
using UnityEngine;

public class Bloom : MonoBehaviour
{
    public float bloomIntensity = 0.5f;

    public void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
}
