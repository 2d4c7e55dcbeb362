/*
 * Fades an audio source in after startTime and out after endTime. Both are measured from a clock
 * that starts at Awake or, when startTimerelativeTo is set, when the CutsceneHandler's
 * previousTarget takes that name.
 */
using UnityEngine;

public class CutsceneAudio : Script
{
	public float startTime;
	public float endTime;

	public Interpolation fadeinType;
	public Interpolation fadeoutType;
	public float fadeinTime;
	public float fadeoutTime;

	public string startTimerelativeTo;
	
	private float sceneTime;
	private float startVolume;
	
	private bool audioStarted = false;

	private bool relativeTargetReady = false;
	private CutsceneHandler cutsceneHandler;
	
	private void Awake()
	{
		sceneTime = Time.time;
		// Zero fade times become 0.1 seconds, so the divisions below never divide by zero.
		fadeinTime = fadeinTime == 0f ? 0.1f : fadeinTime;
		fadeoutTime = fadeoutTime == 0f ? 0.1f : fadeoutTime;
		
		startVolume = Audio.volume;
		Audio.volume = 0;

		if(startTimerelativeTo != null && startTimerelativeTo != string.Empty)
		{
			cutsceneHandler = FindObjectOfType<CutsceneHandler>();
		}
	}
	
	private void Update()
	{
		if(!relativeTargetReady && cutsceneHandler != null)
		{
			if(cutsceneHandler.previousTarget.name == startTimerelativeTo)
			{
				sceneTime = Time.time;
				relativeTargetReady = true;
			}
			return;
		}

		
		if(Time.time >= sceneTime + startTime)
		{
			if(!audioStarted)
			{
				Audio.Play();
				audioStarted = true;
			}

			// Example: startTime 2 and fadeinTime 0.5 give t = 0.5 at 2.25 seconds past sceneTime.
			float t = ((Time.time - sceneTime - startTime) / fadeinTime);
			Audio.volume = Interpolate.Get(0f, startVolume, t, fadeinType);
		}
		
		// Runs after the fade-in, so once endTime is reached the fade-out volume overrides it.
		if(Time.time >= sceneTime + endTime)
		{
			float t = (Time.time - sceneTime - endTime) / fadeoutTime;
			Audio.volume = Interpolate.Get(startVolume, 0f, t, fadeoutType);
			
			if(t >= 1)
			{
				Audio.Stop();
			}
		}
	}
}
