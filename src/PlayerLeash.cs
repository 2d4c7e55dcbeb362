/*
 * Draws a leash from the player's root to the point in Target, and fades it out after each refresh
 * of LastUpdate. Each frame Update places this object along that line, then stretches and aims the
 * model and moves the particles to the target end. It then calls SetScale and SetTransparency,
 * which use the scale Update has just stored.
 */
using UnityEngine;

public class PlayerLeash : Script {

    public Interpolation fadeInterpolation;
    public float fadeDuration = 0.8f;
    public float size = 1f;
    public float position = 0.5f;

    public Vector3 originOffset = new Vector3(0, 0, 0);
    public Vector3 targetOffset = new Vector3(0, 0, 0);

    private Transform modelTransform;
    private Transform targetTransform;

    private Material modelMaterial;
    private Material particlesMaterial;

    private PlayerGravityHandler gravityHandler;
    private float tilingFactor;
    private float scale;
    private int colorID;
    private int mainTexSTID;

    public Vector3 Target { get; set; }
    public float LastUpdate { get; set; }

    private void Start() {
        colorID = Shader.PropertyToID("_Color");
        mainTexSTID = Shader.PropertyToID("_MainTex_ST");

        Target = Vector3.zero;
        // Negative infinity makes the fade term clamp to 0, so the leash starts invisible until
        // LastUpdate is set.
        LastUpdate = Mathf.NegativeInfinity;

        modelTransform = Transform.Find("Model");
        targetTransform = Transform.Find("Particles");

        Transform trans = transform;
        modelMaterial = trans.GetChild("Model").GetComponent<Renderer>().material;
        particlesMaterial = trans.GetChild("Particles").GetComponent<Renderer>().material;
        // Half the texture's Y tiling; SetScale multiplies it by the leash length.
        tilingFactor = modelMaterial.GetTextureScale("_MainTex").y * 0.5f;
        gravityHandler = Transform.root.GetComponentInChildren<PlayerGravityHandler>();
        SetTransparency();


        // The component stays disabled, so Update never runs, unless the DirectionIndicator
        // setting is true.
        enabled = PersistenceManager.Configuration.GetBool("DirectionIndicator", false);
    }

    private void Update() {
        Quaternion rotation = transform.root.rotation;

        Vector3 origin = Transform.root.position + rotation * originOffset;
        Vector3 target = Target + rotation * targetOffset;

        Vector3 between = target - origin;
        Transform.position = origin + between * position;

        scale = between.magnitude;
        modelTransform.localScale = modelTransform.localScale.ReplaceY(scale);

        // The up vector is world up on slopes, otherwise opposite the gravity direction.
        Transform.rotation = Quaternion.LookRotation(between, gravityHandler.OnSlope ? Vector3.up : -gravityHandler.gravityDirection);

        targetTransform.position = target;

        SetScale();
        SetTransparency();
    }

    private void SetTransparency() {

        float alpha;
        if (TimeManager.IsPaused) {
            alpha = 0;
        } else {
            // The alpha input falls from 1 to 0 over fadeDuration: with 0.8, 0.2 s after
            // LastUpdate it is 1 - 0.25 = 0.75, which is then passed through fadeInterpolation.
            alpha = Interpolate.Get(Mathf.Clamp01(1f - (Time.time - LastUpdate) / fadeDuration), fadeInterpolation);
        }

        modelMaterial.SetColor(colorID, modelMaterial.GetColor(colorID).ReplaceA(alpha));
        particlesMaterial.SetColor(colorID, particlesMaterial.GetColor(colorID).ReplaceA(alpha));
    }

    private void SetScale() {
        Vector4 scaleOffset = modelMaterial.GetVector(mainTexSTID);
        // This writes the offset half (z, w) of the _ST vector: with texture Y tiling 4 and leash
        // length 3, w becomes 3 * 2 = 6.
        scaleOffset.z = 0.5f;
        scaleOffset.w = scale * tilingFactor;

        modelMaterial.SetVector(mainTexSTID, scaleOffset);
    }
}
