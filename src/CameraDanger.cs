/*
 * Drives the danger presentation for a camera rig. At start it picks the eye and background-eye
 * textures from the current world number and the day/night setting, then subscribes to the
 * sleepwalker footprints' danger event. That event switches the global light between normal and
 * danger and sets the world sub-state. Update reads the sub-state each frame to fade a looping
 * suspense track in with danger progress, and out over transitionBetweenShift seconds after danger
 * ends. A falling sleepwalker swaps the track for a one-shot stop clip.
 */
using System;
using UnityEngine;

public class CameraDanger : MonoBehaviour {

	[HideInInspector]
	public Material backgroundEye;

	public enum CameraDayCycle
	{
		Day = 0,
		Night = 1
	}

	public CameraDayCycle timeOfDay;

	public float shakeDistance = 0.2f;
	public float shakeSpeed = 0.05f;

	public Texture dayNormal;
	public Texture dayDanger;
	public Texture nightNormal;
	public Texture nightDanger;

	public Texture W2DayNormal;
	public Texture W2DayDanger;
	public Texture W2NightNormal;
	public Texture W2NightDanger;

	public Texture2D eyeW1Day;
	public Texture2D eyeW1Night;

	public Texture2D eyeW2Day;
	public Texture2D eyeW2Night;

	public float transitionBetweenShift = 1f; //this is the smoothing value between shift state
	private float lastTime;
	private float endTime;

	public AudioSource suspenseSource;
	public AudioClip suspense;
	public AudioClip suspenceStop;

	private WorldState.SubState previousWorldSubState;
	private bool finishNonDestruction = false;

	private SleepwalkerFootprints sleepwalkerFootprints;
	private GlobalLight globalLight;
	// Use this for initialization
	void Start () {

		globalLight = FindObjectOfType<GlobalLight>();

		//Set the texture to the main eye
		Texture2D[] eyes = new Texture2D[]{eyeW1Day, eyeW1Night, eyeW2Day, eyeW2Night};
		Transform[] allChildren = gameObject.GetComponentsInChildren<Transform>();
		int currentWorldIndex = 0;
		if (SceneManager.Instance.CurrentLevel !=null) {
			currentWorldIndex = SceneManager.Instance.CurrentLevel.WorldID;
		}
		foreach(Transform child in allChildren)
		{
			if(child.name == "Eye")
			{				
				// The index is (world mod 2) * 2 + time of day, which matches the array order:
				// world 3 at night gives 1*2+1 = 3, eyeW2Night, and world 0 by day gives 0,
				// eyeW1Day.
				child.GetComponent<Renderer>().material.mainTexture = eyes[(currentWorldIndex%2)*2 + (int)timeOfDay];
				break;
			}
		}
		
		//Set the texture to the background eye
		Transform[] allChildrenForBg = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform child in allChildrenForBg)
		{
			if(child.name == "bg_eye_open")
			{
				//Eyeball hack
				Renderer render = child.FindChild("Cube").GetComponent<Renderer>();
				backgroundEye = render.material;
				break;
			}
		}
		int worldID = SceneManager.Instance.CurrentLevel!=null ?  SceneManager.Instance.CurrentLevel.WorldID : 0;

		Texture mainTex;
		Texture secTex;
		switch(worldID)
		{
			// Worlds 1 and 3 use the second texture set, as the eye index above does through its
			// mod 2.
			case 1:
			case 3:
				if(timeOfDay == CameraDayCycle.Day)
				{
					mainTex = W2DayNormal;
					secTex = W2DayDanger;
				}
				else //night
				{
					mainTex = W2NightNormal;
					secTex = W2NightDanger;
				}
				break;

			default: //other than 1 and 3 use 1st world
				if(timeOfDay == CameraDayCycle.Day)
				{
					mainTex = dayNormal;
					secTex = dayDanger;
				}
				else //night
				{
					mainTex = nightNormal;
					secTex = nightDanger;
				}
				break;
		}


		backgroundEye.SetTexture("_MainTex", mainTex);
		backgroundEye.SetTexture("_SecTex", secTex);


		var sleepwalker = GameObject.Find("Sleepwalker");
		if (sleepwalker != null)
		{
			sleepwalkerFootprints = sleepwalker.GetComponent<SleepwalkerFootprints>();
		}


		if (sleepwalkerFootprints != null)
		{
			// Danger changes arrive only through this event, so without the footprints component
			// the light and sub-state are never switched from here.
			sleepwalkerFootprints.DangerChanged += SleepwalkerFootprintsOnDangerChanged;
		}
	}

	void SleepwalkerFootprintsOnDangerChanged(object sender, DangerChangedEventArgs dangerChangedEventArgs)
	{
		if (dangerChangedEventArgs.InDanger)
		{
			globalLight.State = GlobalLight.LightState.Danger;
			globalLight.StateProgression = dangerChangedEventArgs.Progress;
			WorldState.SetSubState(WorldState.SubState.OnTheWayToDestruction);
		}
		else
		{
			globalLight.State = GlobalLight.LightState.Normal;
			WorldState.SetSubState(WorldState.SubState.None);
		}
	}

	void Update () {
		//Change camera to danger mode
		if (previousWorldSubState != WorldState.CurrentSubState)
		{
			// Any sub-state change restarts the fade window, so endTime - transitionBetweenShift
			// is the moment of that change.
			endTime = Time.time + transitionBetweenShift;
		}
		// && binds tighter than ||, so this runs on the frame danger ends and keeps running on
		// later frames while finishNonDestruction holds.
		if (WorldState.CurrentSubState == WorldState.SubState.None && previousWorldSubState == WorldState.SubState.OnTheWayToDestruction || finishNonDestruction == true)
		{
			finishNonDestruction = true;
			lastTime = Time.time;
			// This is the fraction of the window that has elapsed. With transitionBetweenShift 1
			// and the change at 10 s, at 10.5 s lerpTime is 0.5 and the volume falls to 0.06.
			float lerpTime = (lastTime - (endTime - transitionBetweenShift)) / transitionBetweenShift;
			if (endTime >= lastTime)
			{
				suspenseSource.volume = Mathf.Lerp(0.12f, 0, lerpTime);
			}
			else
			{
				// Once the window has passed, the fade stops and the volume is left where the last
				// frame put it.
				finishNonDestruction = false;
			}
		}

		if (WorldState.CurrentSubState == WorldState.SubState.OnTheWayToDestruction)
		{
			globalLight.StateProgression = sleepwalkerFootprints.Progress;
			lastTime = Time.time;

			PlaySuspense();
			// Volume follows danger progress directly and reaches 0.12 at progress 1.
			suspenseSource.volume = Mathf.Lerp(0f,0.12f, sleepwalkerFootprints.Progress);
		}

		// The clip check makes the stop clip start once, rather than restart on every frame of the
		// fall.
		if (SleepwalkerState.CurrentState == SleepwalkerState.State.Falling && suspenseSource.enabled == true && suspenseSource.clip != suspenceStop)
		{
			//stop
			suspenseSource.Stop ();//surpense durduruldu
			suspenseSource.loop = false;
			suspenseSource.clip = suspenceStop;
			suspenseSource.Play ();
		}

		previousWorldSubState = WorldState.CurrentSubState;
	}

	void PlaySuspense()
	{
		// Returning while the source plays keeps the loop from restarting every frame.
		if (suspenseSource.enabled == false || suspenseSource.isPlaying == true)
		{
			return;
		}
		suspenseSource.clip = suspense;
		suspenseSource.loop = true;
		suspenseSource.Play();
	}

}
