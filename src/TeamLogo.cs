/*
 * Runs a timed logo sequence from two delays that both start counting in Awake. After the first
 * delay, the model's animation plays once. After the second delay, every child light fades from
 * its starting intensity to zero over fadeTime seconds.
 */
using UnityEngine;
using System.Linq;

public class TeamLogo : Script
{	
	public float waitAnimation; 
	public float waitFade;
	public float fadeTime;
	
	private Animation modelAnimation;
	
	private float waitAnimationUntill;
	
	private float waitFadeUntill;
	
	private float startFade;
	
	private bool shownAnimation;
	
	private bool fading;
	
	private Light[] lights;
	private float[] maxLight;
	void Awake()
	{
		modelAnimation = Transform.Find("Model").GetComponent<Animation>();
		lights = Transform.GetComponentsInChildren<Light>();
		// Starting intensities are stored in the same order as lights, so the fade always works
		// from the original values.
		maxLight = lights.Select(l => l.intensity).ToArray();
		
		waitAnimationUntill = Time.time + waitAnimation;
		
		waitFadeUntill = Time.time + waitFade;
		
		shownAnimation = false;
		
		fading = false;
	}
	
	void Update()
	{
		if(!shownAnimation && Time.time >= waitAnimationUntill)
		{
			modelAnimation.Play();
			
			shownAnimation = true;
		}
		
		if(!fading){
			if(Time.time >= waitFadeUntill){
				startFade = Time.time;
				fading = true;
			}
		}else{
			
			// For example, with fadeTime 2, one second into the fade gives 0.5; Lerp clamps values
			// past 1, so the lights stay at zero.
			float percentFaded = (Time.time - startFade)/fadeTime;
			
			FadeLights(percentFaded);
		}
	}
	
	private void FadeLights(float t)
	{
		for(int i =0;i < maxLight.Length; i++){
			lights[i].intensity = Mathf.Lerp(maxLight[i], 0, t);
		}
	}
}
