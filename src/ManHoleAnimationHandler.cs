/*
 * Handles the sleepwalker falling into a manhole. Entering the trigger sets the world to Losing.
 * Leaving it raises PlayBobAnimation, flags the walker's manhole death, sets the walker Dead, ends
 * the game and updates an achievement. After that, Update restarts the mouth animation and its
 * audio whenever the animation stops.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ManHoleAnimationHandler : Script
{
    public event EventHandler<PlayBobAnimationEventArgs> PlayBobAnimation;

    private bool playAnimation;
    private Animation mouthAnimation;

    private void Start()
    {
        mouthAnimation = GetComponentInChildren<Animation>();
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Sleepwalker")
        {
            WorldState.SetState(WorldState.State.Losing);
        }
    }

    private void OnTriggerExit(Collider collider)
    {

        if (collider.tag == "Sleepwalker")
        {
            playAnimation = true;

            if (PlayBobAnimation != null)
            {
                // Sender is null; listeners get only the death-by-manhole animation type.
                PlayBobAnimation(null,
                    new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.DeathByManHole));
            }

			// Die by hole	
			collider.transform.root.GetComponent<SleepwalkerAnimations>().manHoleDeath = true;
			SleepwalkerState.SetState(SleepwalkerState.State.Dead);
            WorldState.SetState(WorldState.State.GameOver);
            AchievementUnlocker.UpdateADogAWhaleAchievement(ADogAWhaleAchievementType.Hole);
        }
    }

    private void Update()
    {
        // Nothing shown clears playAnimation, so once set the mouth animation and sound repeat for
        // as long as this runs.
        if (playAnimation && !mouthAnimation.isPlaying)
        {
            mouthAnimation.Play();
            Audio.Play();
        }
    }
}
