/*
 * Drives the whale train's animation. Awake caches the Animation on the scene object named Train.
 * Start subscribes to the child Train component's PlayWhaleAnimation event only when that
 * Animation exists, so the handler never sees a null reference. Each event crossfades to WhaleIdle
 * or WhaleDrive.
 */
using UnityEngine;

public class TrainAnimationHandler : Script
{
    private Animation cachedTrainAni;
    
    private float fadeLengthWhaleIdle = 0.66f;
    private float fadeLengthWhaleDrive = 0.1f;

    private void Awake()
    {
        cachedTrainAni = GameObject.Find("Train").GetComponent<Animation>();

        if (cachedTrainAni == null)
        {
            Log.Debug("CachedTrainAni was not found");
        }

    }

    private void Start()
    {
        var train = GetComponentInChildren<Train>();
        if (cachedTrainAni != null)
            train.PlayWhaleAnimation += HandleAnimationEvent;
    }

    private void HandleAnimationEvent(object src, WhaleAnimationEventArgs paea)
    {
        switch (paea.AniToPlay)
        {
            case WhaleAnimationEventArgs.AnimationType.WhaleIdle:
                // Skipping when the clip is already playing stops a repeated event from restarting
                // a fade under way.
                if (!cachedTrainAni.IsPlaying("WhaleIdle"))
                {
                    cachedTrainAni.CrossFade("WhaleIdle", fadeLengthWhaleIdle);
                }
                break;

            case WhaleAnimationEventArgs.AnimationType.WhaleDrive:
                if (!cachedTrainAni.IsPlaying("WhaleDrive"))
                {
                    cachedTrainAni.CrossFade("WhaleDrive", fadeLengthWhaleDrive);
                }
                break;

        }

    }
}
