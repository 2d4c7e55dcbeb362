/*
 * Loops a renderer's material through a list of texture scale/offset vectors, switching to the
 * next vector at a fixed rate to animate tiling.
 */
using UnityEngine;

[RequireComponent(typeof (Renderer))]
public class MaterialAnimator : MonoBehaviour
{
    public float speed;
    public Vector4[] vectorFrames;

    private int index;
    private float delay;
    private float nextFrame;
    private Material animationMaterial;

    private int propertyID;

    private void Start()
    {
        index = 0;
        nextFrame = Time.time;
        // Seconds per frame; for example, a speed of 4 gives 0.25 seconds.
        delay = 1.0f/speed;

        if (vectorFrames.Length < 1)
        {
            // With no frames given, it uses unscaled, unshifted tiling so indexing has an entry.
            vectorFrames = new[] {new Vector4(1, 1, 0, 0)};
        }

        // .material gives this renderer its own material instance, so the shared material is left
        // unchanged.
        animationMaterial = GetComponent<Renderer>().material;

        propertyID = Shader.PropertyToID("_MainTex_ST");
    }

    private void Update()
    {
        UpdateFrame();
    }

    private void UpdateFrame()
    {
        if (Time.time > nextFrame)
        {
            animationMaterial.SetVector(propertyID, vectorFrames[index]);
            // After the last frame this wraps to 0, so the animation repeats.
            index = (index + 1)%vectorFrames.Length;
            nextFrame = Time.time + delay;
        }
    }
}
