using UnityEngine;

public class BlobShadowCaster : Script {
	public Transform shadow;
	private Material shadowMaterial;
	private Renderer shadowRenderer;
	[HideInInspector]
	public Transform localShadow;
	public LayerMask layerMask;
	public float shadowOpacity;
	public Vector3 localShadowOffset;
	public Vector3 rampOffset;
    private bool fadingShadow;
    private float opacity;
	Quaternion normalRotation = Quaternion.FromToRotation(Vector3.up, Vector3.forward);
	private bool shadowEnabled = true;

	void Start() {
	    localShadow = Instantiate(shadow) as Transform;
        localShadow.position = Transform.position;
        shadowRenderer = localShadow.GetComponentInChildren<Renderer>();
        shadowMaterial = shadowRenderer.material;
    }

	void Update () {	                                

	    if (!shadowEnabled || WorldState.CurrentState == WorldState.State.Outro || WorldState.CurrentState == WorldState.State.YouWin)
		{
		    shadowRenderer.enabled = false;
		}
		else
		{
            // Find a suitable ground
	        RaycastHit hit;
	        if (Physics.Raycast(Transform.position, Transform.rotation * Vector3.down, out hit, Mathf.Infinity, layerMask.value))
			{
			    shadowRenderer.enabled = hit.transform.tag != "Ghost";

                Vector3 shadowPosition = hit.point;

				// Black list disabled shadow objects by name and parent name
			    if (!IsShadowBlackListed(hit.transform))
			    {
                    // Position and rotate the shadow
			        localShadow.position = shadowPosition +
			                               (Transform.TransformPoint(localShadowOffset) - Transform.position) +
			                               (hit.transform.tag == "Ramp" ? Transform.TransformPoint(rampOffset) - Transform.position : Vector3.zero);

                    // Change shadow orientation if hit object is in view
			        if (Vector3.Dot(Camera.main.transform.forward, hit.normal) <= 0f)
			        {
			            localShadow.rotation = Quaternion.LookRotation(hit.normal, Transform.forward) *
			                                   normalRotation;
			        }

			        // Adjust shadow opacity by distance
			        float t = 1f - (Vector3.Distance(Transform.position, shadowPosition) * .33f);
			        SetShadowVisibility(t * shadowOpacity);
			        fadingShadow = false;
			    }
			}
			else
			{
			    // Couldn't find any ground, fade the shadow out
			    if (!fadingShadow)
			    {
			        FadeShadow();
			    }
			}
		}
        SetFade();
    }

	void FadeShadow() {
	    fadingShadow = true;
        opacity = shadowMaterial.GetFloat("_Opacity");
    }

	// Fade out shadow if no ground is in sight
	void SetFade() {
	    if (fadingShadow)
		{                        
	        opacity -= Time.deltaTime * 2f;
	        if (opacity <= 0f)
	        {
	            fadingShadow = false;
                return;
	        }
	        shadowMaterial.SetFloat("_Opacity", opacity);
	    }
	}

	/// <summary>
	/// Black lists that can't collect other shadows (the shadow prefab inside the stairs)
	/// </summary>
	/// <param name="transform"> </param>
	/// <returns></returns>
	static bool IsShadowBlackListed(Transform transform)
	{
		return transform.name == "Collider" && transform.root.name == "Stairs_1m grav";
	}

	void SetShadowVisibility(float t) {
        shadowMaterial.SetFloat("_Opacity", t);	                        
    }

    public void SetShadowEnabled(bool enable)
    {
        shadowEnabled = enable;
    }
}
