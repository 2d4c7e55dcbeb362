/*
 * Ends the level when the sleepwalker walks into this trigger: WorldState becomes Outro, and on
 * the first entry the door collider is disabled, the door's own clip plays and an Open animation
 * event is raised. Once that clip finishes, Update switches to bedMusic and fades the other audio
 * sources, except clips named in soundsNotToFade. Audio sources are collected once, when the world
 * first reaches Playing. Start shows the open door renderers, hides the closed ones and
 * deactivates the Solid child through CheckKeys.
 */
using UnityEngine;
using System;

public class EndSceneDoorOpener : Script 
{
	public AudioClip bedMusic;
	public string[] soundsNotToFade;
	
	private bool open;
	private bool playBedMusic;
	
	private BoxCollider doorCollider;
	private bool audioSourcesFound = false;
	[HideInInspector]
	public bool fadeOutSounds;
	private AudioSource[] audioSources;
	
	public Renderer[] doorClosed;
	public Renderer[] doorOpen;
	
	private GameObject solid;
	private Transform model;
	private Transform modelClosed;
	
	public event System.EventHandler<PlayDoorAnimationEventArgs> PlayAnimation;

	private void Start () 
	{
		open = false;

		model = Transform.FindChild("Model");
		modelClosed = Transform.FindChild("Model-closed");
		solid = Transform.FindChild("Solid").gameObject;

		doorCollider = model.GetComponent<BoxCollider>();

		// Both renderer arrays are refilled from the child models here, replacing any values set
		// in the inspector.
		doorClosed =  modelClosed.GetComponentsInChildren<Renderer>();

		doorOpen = model.GetComponentsInChildren<Renderer>();

		audioSourcesFound = false;
		fadeOutSounds = false;

		CheckKeys();

		DoorModelIsOpen(true);
	}

	private void DoorModelIsOpen(bool opened)
	{
		foreach(Renderer ren in doorClosed)
		{
			ren.enabled = !opened;
		}

		foreach(Renderer ren in doorOpen)
		{
			ren.enabled = opened;
		}
	}
	
	private void KeyPickUp(object sender, KeyPickupEventArgs e)
	{
		CheckKeys();
	}
	
	private void Update()
	{
		if(!audioSourcesFound && WorldState.CurrentState == WorldState.State.Playing)
		{
			// A one-time snapshot, so audio sources created later are never faded.
			audioSources =  FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			audioSourcesFound = true;
		}
		
		if(fadeOutSounds)
		{
			foreach(AudioSource audio in audioSources)
			{
				if(audio != null && audio.clip != null)
				{
					if(audio != Audio && !soundsNotToFade.Contains(audio.clip.name))
					{
						// Volume drops by a fixed step per frame, so a full-volume source goes
						// silent after 100 frames, about 1.7 s at 60 fps, and is then disabled.
						audio.volume -= 0.01f;
						if(audio.volume <= 0)
						{
							audio.enabled = false;
						}  
					}
				}
			}
			
		}
		
		if(playBedMusic)
		{
			// Waits for the door clip started in OnTriggerEnter to finish before the bed music
			// starts.
			if(Audio.isPlaying)
				return;
			
			Audio.clip = bedMusic;
			Audio.Play();
			fadeOutSounds = true;
			playBedMusic = false;
		}
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		if(collider.tag == "Sleepwalker")
		{
			WorldState.SetState(WorldState.State.Outro);
		}

		// Once open is set, later entries only set the Outro state again.
		if(open)
			return;

		if(collider.tag == "Sleepwalker")
		{
			open = true;
			playBedMusic = true;
			doorCollider.enabled = false;
			Audio.Play();
			WorldState.SetState(WorldState.State.Outro);
			if(PlayAnimation != null)
			PlayAnimation(this, new PlayDoorAnimationEventArgs(PlayDoorAnimationEventArgs.AnimationType.Open));
		}
	}
	
	public void CheckKeys()
	{
		CheckDoor();
		solid.SetActive(false);
	}

	private void CheckDoor()
	{
	}
}
