/*
 * Plays a random clip from a list through an audio source, and uses the object's own source when
 * none is assigned.
 */
using UnityEngine;

public class SoundScript : Script {
	public AudioClip[] audioClips;
	public AudioSource audioSource;
	
	// Use this for initialization
	void Start () {
		if(audioSource == null){
			audioSource = Audio;
		}
	}
	
	public AudioClip PlayRandom(){
		// Returns null and plays nothing while a clip is still playing.
		if(audioClips.Length > 0 && audioSource != null && !audioSource.isPlaying){
			audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
			audioSource.Play();
			
			return audioSource.clip;
		}
		
		return null;
	}
}
