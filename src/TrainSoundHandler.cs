/*
 * Plays the whale train's sounds. Awake sorts this object's AudioSources into breaking, moving and
 * whistling roles by clip name. Start hooks one handler to the TrainSoundEvent of both the
 * TrainWhale and the child LightBobCollider. Each event then plays the matching source, or stops
 * it for StopMoving.
 */
using UnityEngine;

public class TrainSoundHandler : Script
{
    private AudioSource BreakingAudio;
    private AudioSource MovingAudio;
    private AudioSource WhistlingAudio;


    private void Awake()
    {
        AudioSource[] audioSources = GameObject.GetComponents<AudioSource>();
        foreach (AudioSource src in audioSources)
        {
            // Names match exactly and case-sensitively. A source with no clip throws here, and a
            // role whose clip name is absent stays null.
            if (src.clip.name.Equals("trainBreaking"))
            {
                BreakingAudio = src;
            }
            else if (src.clip.name.Equals("whaletrain"))
            {
                MovingAudio = src;
            }
            else if (src.clip.name.Equals("whalewhistle"))
            {
                WhistlingAudio = src;
            }
        }
    }

    private void Start()
    {
        TrainWhale train = GameObject.GetComponent<TrainWhale>();
        // Unity runs every Awake before any Start, so the roles are filled before this
        // subscription can deliver an event.
        train.TrainSoundEvent += AudioEventHandler;

        var frontLightCollider = gameObject.GetComponentInChildren<LightBobCollider>();
        if (frontLightCollider == null)
        {
            Debug.LogError("FrontLightCollider was not found");
        }
        else
            frontLightCollider.TrainSoundEvent += AudioEventHandler;
    }

    private void AudioEventHandler(object src, PlayTrainSoundEventArgs ptse)
    {
        switch (ptse.SoundToPlay)
        {
            case PlayTrainSoundEventArgs.SoundType.Breaking:
                BreakingAudio.Play();
                break;
            case PlayTrainSoundEventArgs.SoundType.StartMoving:
                MovingAudio.Play();
                break;
            case PlayTrainSoundEventArgs.SoundType.StopMoving:
                MovingAudio.Stop();
                break;
            case PlayTrainSoundEventArgs.SoundType.Whistling:
                WhistlingAudio.Play();
                break;
            default:
                Debug.LogWarning("The SoundToPlay event was not recognized.");
                break;
        }
    }
}
