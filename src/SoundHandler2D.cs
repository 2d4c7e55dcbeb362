/*
 * Silences and then fades the scene's audio sources by whether they are on screen. Start empties
 * the shared static container list, disables every low pass filter, and wraps each source whose
 * top-level object is not in the full-sound list, storing its volume and setting it to 0. Each
 * frame, Update moves each container's percent toward 1 when its source is on screen, or toward 0
 * (0.3 for the reduced list) when off screen. It then writes the stored volume times that percent.
 * SetAudioVolume changes the stored volume, because the source's own volume is overwritten while
 * fading.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds all audiosources in the level and mutes them, fading them in while they are on screen
/// and out while they are off screen. It also disables all low pass filters.
/// </summary>
public class SoundHandler2D : Script
{
	private List<string> fullsoundGameObjects = new List<string>{
		
		"WorldMusic",
		"Main Camera",
		"HUD",
		"Ambience",
		"Player",
		"Door",
		"Tutorials",
		"Ambience",
		"TrainWhaleRailSystem",
		"BirdSounds",
		"Key"
		
	};
	
	/// <summary>
	/// This list is checked first, so a name found in both lists is still wrapped as Reduced.
	/// </summary>
	private List<string> reducedsoundGameObjects = new List<string>{
		
		"Sleepwalker",
		"Portal",
		"WheelClock",
		"Proto_moveable box"
		
	};

	/// <summary>
	/// Percent per second: a full fade out takes 1 second, a full fade in 0.5 seconds.
	/// </summary>
	private float fadeoutSpeed = 1.0f;
	private float fadeinSpeed = 2.0f;
	
	private class AudioContainer{
		public AudioSource audioSource;
		public float startingVolume;
		public FadeType fadeType;
		public float volumePercent;
		
		public AudioContainer(AudioSource audioSource){
			this.audioSource = audioSource;
			
			startingVolume = audioSource.volume;
			
			fadeType = FadeType.Complete;
			
			volumePercent = 0;
			
			audioSource.volume = 0;
		}
		
		public AudioContainer(AudioSource audioSource, FadeType fadeType){
			this.audioSource = audioSource;
			
			startingVolume = audioSource.volume;
			
			this.fadeType = fadeType;
			
			volumePercent = 0;
			
			audioSource.volume = 0;
		}
	}
	
	private enum FadeType{
		Complete,
		Reduced
	};
	
	private static List<AudioContainer> audioContainers = new List<AudioContainer>();
	
	/// <summary>
	/// Only the stored base changes; the source picks it up on its next frame in which the percent
	/// moves.
	/// </summary>
	public static void SetAudioVolume(AudioSource source, float volume)
	{
		foreach(AudioContainer c in audioContainers){
			if(c.audioSource == source){
				c.startingVolume = volume;
				break;
			}
		}
	}
	
	private void Start()
	{
		audioContainers.Clear();
		foreach(AudioLowPassFilter f in FindObjectsOfType<AudioLowPassFilter>()){
			f.enabled = false;
		}
		
        FilterAndAddSources(FindObjectsOfType<AudioSource>());
	}
	
    private void FilterAndAddSources(AudioSource[] sources)
    {
        foreach (AudioSource a in sources)
        {
            if (reducedsoundGameObjects.Contains(a.GetTopLevelTransform().name))
            {
                audioContainers.Add(new AudioContainer(a, FadeType.Reduced));
            }
            else if (!fullsoundGameObjects.Contains(a.GetTopLevelTransform().name))
            {
                audioContainers.Add(new AudioContainer(a));
            }
        }
    }
	
	private void Update()
	{
		foreach(AudioContainer container in audioContainers){
			
			if(container.audioSource != null){
				bool changed = false;
				
				Vector3 screenPoint = Camera.main.WorldToScreenPoint(container.audioSource.transform.position);
				
				if(screenPoint.x < 0 || screenPoint.x > Screen.width || screenPoint.y < 0 || screenPoint.y > Screen.height){
					
					// For example, a Reduced source stored at 0.8 settles at 0.24 while off
					// screen.
					float to = container.fadeType == FadeType.Complete ? 0 : 0.3f;
					
					float updated = Mathf.MoveTowards(container.volumePercent, to, fadeoutSpeed * Time.deltaTime);
					
					if(container.volumePercent != updated){
						changed = true;
						container.volumePercent = updated;
					}
					
				}else{
					
					float updated = Mathf.MoveTowards(container.volumePercent, 1, fadeinSpeed * Time.deltaTime);
					
					if(container.volumePercent != updated){
						changed = true;
						container.volumePercent = updated;
					}
				}
				
				// Once the percent has settled, the source's volume is no longer written.
				if(changed){
					container.audioSource.volume = container.startingVolume*container.volumePercent;
				}
			}
		}
		
		
	}
}
