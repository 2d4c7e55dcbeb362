/*
 * Gives a clock entity its sounds. At start, one clip from brokenSounds and one from wheelSounds
 * go to the first two audioSources. Update plays those sources together once the entity walks, and
 * stops them on losing, game over or menu pause. FixedUpdate watches for the ground vanishing
 * below, then plays the fall animation and clip once and destroys the object when that clip ends.
 */
using UnityEngine;

public class ClockSounds : Script {

	public AudioClip fallSound;
	AudioClip[] walkingSounds = new AudioClip[2];
	public AudioClip[] brokenSounds;
	public AudioClip[] wheelSounds;
	public AudioClip[] collisionSounds;

	EntityMovement movementScript;
    public AudioSource[] audioSources;

	bool fallSoundPlayed = false;
	bool walkSoundPlaying = false;

    bool gamePaused = false;

    Animation CachedClockAnimation;

	System.Random random;

	public float fadeInTime = 1f;
	public float maxVolume = 0.5f;
	public int steps = 50;
	

	// Use this for initialization
	void Start () {
		movementScript = GetComponent<EntityMovement>();
		random = new System.Random();
		CachedClockAnimation = GetComponentInChildren<Animation> ();
		// Next(n) yields 0 to n-1. With an empty array, Next returns 0 and the index lookup
		// throws.
		walkingSounds[0] = brokenSounds[random.Next(brokenSounds.Length)];
		walkingSounds[1] = wheelSounds[random.Next(wheelSounds.Length)];
		if (walkingSounds.Length > 0) {
		int i = 0;
			foreach (AudioClip clip in walkingSounds) {
				// Slot i of walkingSounds goes to audioSources[i], so audioSources needs at least
				// two entries.
				audioSources[i].clip = clip;
				i++;
			}
		}
	}

    void FixedUpdate() {

		// fallSoundPlayed is never cleared, so once the fall clip has stopped the object is
		// removed on the next physics step.
		if (fallSoundPlayed && !Audio.isPlaying) {
				Destroy(gameObject);
		}

        // The raycast has no distance limit, so the fall starts only when nothing at all lies
        // below.
        if (!fallSoundPlayed && SleepwalkerState.CurrentState != SleepwalkerState.State.Dead && !Physics.Raycast(Transform.position, Vector3.down))
        {
            CachedClockAnimation.CrossFade("Fall");
            Audio.clip = fallSound;
            Audio.Play();
            fallSoundPlayed = true;

			// Achievement - Just five more minutes
			AchievementManager.Instance.IncreaseAchievementProgress (AchievementType.JustFiveMoreMinutes, 10);
        }
    }

	// Update is called once per frame
	void Update () {


        if (TimeManager.MenuPause) {
            gamePaused = true;
        } else {
            gamePaused = false;
	    }
        if (WorldState.CurrentState == WorldState.State.Losing || WorldState.CurrentState == WorldState.State.GameOver || gamePaused )
        {
            if (walkSoundPlaying) DeactivateWalkingSound();
        }
        else
        {
            if (movementScript.state.CurrentState == EntityMovementStates.State.Walking)
            {
                // The flag keeps Play from being called every frame, which would restart the
                // clips.
                if(!walkSoundPlaying) ActivateWalkingSound();
            }
        }
	}

	/// <summary>
	/// This shares the Audio source with the fall clip, so a call swaps the clip on that source.
	/// </summary>
	public void PlayRandomCollision()
	{
		Audio.clip = collisionSounds [random.Next (collisionSounds.Length)];
		Audio.Play ();
	}

	private void ActivateWalkingSound()
	{
		foreach (AudioSource source in audioSources) {
			source.Play();
		}
		walkSoundPlaying = true;
	}

	private void DeactivateWalkingSound()
	{
		foreach (AudioSource source in audioSources) {
			source.Stop();
		}
		walkSoundPlaying = false;
	}
}
