/*
 * Plays a random clip from the assigned list on this object's audio source, logging a warning
 * instead when the list is empty or the source is missing or disabled.
 */
using UnityEngine;
using System;

public class MusselSounds : Script
{
	public AudioClip[] musselSounds;

	private System.Random random;
	
	void Awake ()
	{
		random = new System.Random();
	}
	
	public void PlayRandomSound ()
	{
		if (musselSounds.Length > 0) {
			if (Audio != null && Audio.enabled) {
				Audio.clip = musselSounds [random.Next (musselSounds.Length)];
				Audio.Play ();
			} else {
				Debug.LogWarning ("No audio source detected");
			}
		} else {
			Debug.LogWarning("Mussel sounds not initialized");
		}
	}
}
