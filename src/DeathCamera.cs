/*
 * Plays a death sequence while the sleepwalker state is Dead. It starts the eye animation, plays
 * the back-to-reality sound once, and plays the bell once after that sound stops. Over
 * secondsToMaxBloomIntensity it also ramps the main camera's bloom and the scene's ambient light.
 * Awake caches the Bloom component and the starting values the ramp begins from.
 */
using UnityEngine;

public class DeathCamera : Script
{
	private float lastTime;
	private float endTime;
	public float maxBloomIntensity = 1.6f;
	public float secondsToMaxBloomIntensity = 2f;
	public AudioSource backToRealitySource;
	public AudioSource bellSource;
	private Bloom bloomScript;
	private float currentbloomIntensity;
	private Color ambientLightStart;
	private Color ambientLightEnd = new Color(0.47058824f, 0.47058824f, 0.47058824f);
	private Animation backgroundEye;
	private bool backToRealitysoundStarted; //To control the repeat of the sleepwalker is dead and call the back to reality sound
	private bool bellSourceStarted;
	// Use this for initialization
	void Awake()
	{
		bloomScript = Camera.main.GetComponent<Bloom>();

		currentbloomIntensity = bloomScript.bloomIntensity;

		// The search includes this object's own transform and stops at the first child named
		// bg_eye_open.
		Transform[] allChildrenForBg = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform child in allChildrenForBg)
		{
			if(child.name == "bg_eye_open")
			{
				backgroundEye = child.GetComponent<Animation>();
				break;
			}
		}

		ambientLightStart = RenderSettings.ambientLight;
		backToRealitysoundStarted = false;
		bellSourceStarted = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (SleepwalkerState.CurrentState == SleepwalkerState.State.Dead)
		{
			if (!backgroundEye.isPlaying)
			{
				backgroundEye.Play ();

				// The flag keeps the sound from starting again when the eye animation ends and is
				// replayed.
				if (backToRealitySource != null && backToRealitysoundStarted == false)
				{
					backToRealitySource.Play ();
					backToRealitysoundStarted = true;
				} 
			}

			// The bell waits until the back-to-reality sound has started and then stopped.
			if (bellSource != null && backToRealitysoundStarted == true && backToRealitySource.isPlaying == false && bellSourceStarted == false)
			{
				bellSource.Play();
				bellSourceStarted = true;
			}

			lastTime = Time.time;
			// Zero means the ramp has not begun, so the first Dead frame fixes its end time.
			if (endTime == 0)
			{
				endTime = Time.time + secondsToMaxBloomIntensity;
			}
			// This is time since the first Dead frame divided by the duration: 1 second into 2
			// gives 0.5.
			float lerpTime = (lastTime - (endTime - secondsToMaxBloomIntensity)) / secondsToMaxBloomIntensity;
			// Past endTime nothing updates, so the last value inside the window stays.
			if (endTime >= lastTime)
			{
				if (bloomScript.enabled)
				{
					bloomScript.bloomIntensity = Mathf.Lerp(currentbloomIntensity, maxBloomIntensity, lerpTime);
				}
				RenderSettings.ambientLight = Color.Lerp(ambientLightStart, ambientLightEnd, lerpTime);
			}
		}
	}
}
