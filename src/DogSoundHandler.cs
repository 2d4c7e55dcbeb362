/*
 * Plays dog sounds on the AudioSource of the top-level transform: a bark only when nothing is
 * playing, or a random growl-bark.
 */
using UnityEngine;

public class DogSoundHandler : Script 
{
	public AudioClip dogBarkSound;
	public AudioClip[] dogGurrBarkSounds;
	private AudioSource audioSource;
	
	private void Start () 
	{
		audioSource = Transform.GetTopLevelTransform().GetComponent<AudioSource>();
	}
	
	private void PlayBarkSound()
	{
		if(audioSource.isPlaying == false)
		{	
			audioSource.clip = dogBarkSound;
			audioSource.Play();
		}
	}
	
	private void PlayGurrBarkSound()
	{
		// With N clips this draws 0 to N and stays silent on N, so for 3 clips one call in four
		// plays nothing.
		int chanceToHappen = Random.Range(0, dogGurrBarkSounds.Length +1) ;
		
		if(chanceToHappen != dogGurrBarkSounds.Length)
		{
			audioSource.clip = dogGurrBarkSounds[Random.Range(0, dogGurrBarkSounds.Length)];
			audioSource.Play();
		}
	}
}
