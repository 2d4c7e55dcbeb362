using UnityEngine;

/// <summary>
/// Outside maxDistance the intensity is left as last set.
/// </summary>
public class BedGlow: Script
{
	private float maxDistance = 5.0f; //Distance where the sleepwalker starts to be affected
	private float maxGamma = 150f; //Max gamma change
	private float maxGlowIntensity = 5f;
	private float minDistance = 0; //Distance for maximum glow and gamma

	private GlowEffect bedGlow;
	private GameObject sleepwalker;
	private GameObject bed;
	private Transform sleepwalkerTransform;
	private Transform bedTransform;
	private float currentBedGlowIntensity;

	// Use this for initialization
	void Start ()
	{
		bedGlow = GetComponent<GlowEffect>();
		// Base of the ramp; only read after this.
		currentBedGlowIntensity = bedGlow.glowIntensity;

		sleepwalker = GameObject.FindGameObjectWithTag("Sleepwalker");
		bed = GameObject.FindGameObjectWithTag("Bed");

		if (sleepwalker != null)
			sleepwalkerTransform = sleepwalker.transform;
		if (bed != null)
			bedTransform = bed.transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( bedGlow != null && sleepwalkerTransform != null && bedTransform != null ) 
		{		 	
			var distance =  Vector3.Distance(sleepwalkerTransform.position, bedTransform.position);

			if( distance <= maxDistance )
			{
				var diff = maxDistance - minDistance;
				var d = maxDistance - distance;

				// Linear ramp from the Start intensity at maxDistance to maxGlowIntensity at
				// minDistance. With start 1, max 5 and distance 2.5: diff 5, d 2.5, g = 4 / 5 *
				// 2.5 = 2, giving 3.
				var g = (maxGlowIntensity - currentBedGlowIntensity) / diff * d;
				bedGlow.glowIntensity = currentBedGlowIntensity + g;
			}
		}
	}
}
