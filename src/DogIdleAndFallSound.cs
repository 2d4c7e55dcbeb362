/*
 * Until the dog falls or the sleepwalker is dead, plays a growl each delayBetweenGroars seconds
 * plus a random extra of up to maxRandomDelay, chosen through NoRepeatRandom. Each physics step
 * also casts a ray straight down; when nothing is hit, the fall animation and sound play once and
 * the growls stop.
 */
using UnityEngine;

public class DogIdleAndFallSound : Script 
{
	public AudioClip[] groarSounds;
	public AudioClip fallSound;
	public float delayBetweenGroars;
	public float maxRandomDelay = 0.0f;
	
	private float randomDelay;
	
	private bool fallSoundPlayed;
	private float lastGroarSound;
	
	private Animation CachedDogAnimation;
	private NoRepeatRandom random;
	
	private void Start () 
	{
		random = new NoRepeatRandom(groarSounds.Length);
		CachedDogAnimation = GetComponentInChildren<Animation>();
		fallSoundPlayed = false;
		lastGroarSound = Time.timeSinceLevelLoad;
		
		randomDelay = Random.Range(0.0f, maxRandomDelay);
	}
	
	
	private void FixedUpdate() 
	{
		if(!fallSoundPlayed && SleepwalkerState.CurrentState != SleepwalkerState.State.Dead)
		{
			// Example: delay 3 and a drawn extra of 0.5 means the next growl comes 3.5 s after the
			// last.
			if(Time.timeSinceLevelLoad - lastGroarSound > delayBetweenGroars+randomDelay)
			{
				Audio.clip = groarSounds[random.NextRandom];
				Audio.Play();
				lastGroarSound = Time.timeSinceLevelLoad;
				
				randomDelay = Random.Range(0.0f, maxRandomDelay);
			}
			
			if(!Physics.Raycast(Transform.position, Vector3.down))
			{
				CachedDogAnimation.CrossFade("DogFall");
				Audio.clip = fallSound;
				Audio.Play();
				fallSoundPlayed = true;
			}
		}
	}
}
