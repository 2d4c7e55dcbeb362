/*
 * Plays random snore clips at intervals. Each Update first decides from the sleepwalker's state
 * whether snoring is allowed. Unless the sleepwalker is falling to death, it then picks calm or
 * stressed clips and a delay from the world sub-state. A clip plays once the delay has passed, the
 * mumble source is quiet, the world is Playing and no Silence period is running.
 */
using UnityEngine;

public class SleepWalkerSnoreSound : Script
{
    public AudioClip[] calmSnoreSounds;
    public AudioClip[] stressedSnoreSounds;
    public AudioSource snoreSource;
    public AudioSource mumbleSource;
    public float calmDelayBetweenSnores = 5;
    public float stressedDelayBetweenSnores = 2;
    bool playSnore = true;

    float startTime;
    float delayBetweenSnores;

    AudioClip[] snoreSounds;

    float silenceUntill;

    void Start()
    {
        startTime = Time.timeSinceLevelLoad;
        // Setting this one second in the past means no silence is in effect from the first frame.
        silenceUntill = Time.time - 1;
    }

    void Update()
    {

        HandleToggleSound();

        // Returning here keeps the clips and delay chosen last time, while playSnore has already
        // been updated above.
        if (SleepwalkerState.CurrentState == SleepwalkerState.State.FallingToDeath)
        {
            return;
        }

        if (WorldState.CurrentSubState == WorldState.SubState.OnTheWayToDestruction)
        {
            delayBetweenSnores = stressedDelayBetweenSnores;
            snoreSounds = stressedSnoreSounds;
        }
        else
        {
            delayBetweenSnores = calmDelayBetweenSnores;
            snoreSounds = calmSnoreSounds;
        }

        if ((Time.time > silenceUntill) && WorldState.CurrentState == WorldState.State.Playing)
        {
            // For example, with the calm delay of 5, an attempt happens once more than 5 seconds
            // have passed since startTime.
            if (!mumbleSource.isPlaying && Time.timeSinceLevelLoad - startTime > delayBetweenSnores)
            {
                PlayRandom();
            }

        }

    }

    void HandleToggleSound()
    {

        switch (SleepwalkerState.CurrentState)
        {
            case SleepwalkerState.State.Spawning:
            case SleepwalkerState.State.Idle:
            case SleepwalkerState.State.Falling:
            case SleepwalkerState.State.FallingToDeath:
            case SleepwalkerState.State.Dead:
            case SleepwalkerState.State.WaitingForTrain:
                playSnore = false;
                break;
            default:
                playSnore = true;
                break;
        }
    }

    public void PlayRandom()
    {
        // The timer restarts on every attempt, even when nothing plays, so the next attempt waits
        // a full delay again.
        startTime = Time.timeSinceLevelLoad;
        if (snoreSource.isPlaying)
        {
            return;
        }
        if (snoreSounds.Length > 0 && playSnore)
        {
            // The int overload of Range excludes its upper bound, so the index always falls inside
            // the array.
            snoreSource.clip = snoreSounds[UnityEngine.Random.Range(0, snoreSounds.Length)];
            snoreSource.Play();
        }
    }

    public void Silence(float duration)
    {
        snoreSource.Stop();

        silenceUntill = Time.time + duration;
    }
}
