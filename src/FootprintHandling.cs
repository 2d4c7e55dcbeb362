/*
 * Sets which footprint texture a renderer shows and whether it is visible. Start caches the first
 * Renderer on this object or its children. SetFeet, SetActive and SetAlpha all act on that cached
 * renderer, so they need Start to have run first.
 */
using UnityEngine;

public class FootprintHandling : MonoBehaviour
{

    public enum FootprintDirection
    {
        Forward,
        Right,
        Back,
        Left
    }

    public Texture2D straightFeet;
    public Texture2D turnLeftFeet;
    public Texture2D turnRightFeet;
    public Texture2D turnBackFeet;

    Renderer cacheRenderer;
    // Use this for initialization
    void Start()
    {
        cacheRenderer = GetComponentInChildren<Renderer>();
    }

    public void SetFeet(FootprintDirection direction)
    {
        // Each direction maps to one of the four public textures. Reading material gives this
        // renderer its own material instance, so other objects sharing the material keep their
        // texture.
        switch (direction)
        {
            case FootprintDirection.Forward:
                cacheRenderer.material.mainTexture = straightFeet;
                break;
            case FootprintDirection.Left:
                cacheRenderer.material.mainTexture = turnLeftFeet;
                break;
            case FootprintDirection.Right:
                cacheRenderer.material.mainTexture = turnRightFeet;
                break;
            case FootprintDirection.Back:
                cacheRenderer.material.mainTexture = turnBackFeet;
                break;
        }
    }

    public void SetActive(bool active)
    {
        cacheRenderer.enabled = active;
    }


    public void SetAlpha(float alpha)
    {
        // Alpha goes to the shader's _Opacity property rather than to the material colour.
        cacheRenderer.material.SetFloat("_Opacity", alpha);
    }

}
