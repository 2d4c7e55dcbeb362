// Stand-in for the Standard Assets' Vignetting image effect (not available here): nothing is rendered, so the effect
// passes its source image on unchanged.
using UnityEngine;

public class Vignetting : MonoBehaviour
{
    public void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
}
