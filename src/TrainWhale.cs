/*
 * Runs a whale train along a rail as a state machine. Awake finds the rail points and
 * WhaleContainer under the parent, and Start hides the train. Update moves Idle to Moving once the
 * world is Playing, then runs the current state. A WhaleStart or WhaleEnd trigger hides the train
 * and makes it wait, and Waiting restarts from the rail start once SleepwalkerOnrail is set.
 * Hitting the Sleepwalker brakes the train to Done, raises sound and Bob animation events, and
 * marks the sleepwalker dead.
 */
using System;
using UnityEngine;

public class TrainWhale : Script
{
    private enum WhaleState
    {
        Idle, Waiting, Moving, Breaking, Done
    }

    public enum type
    {
        loop
    }

    public float whaleSpeed;
    public float BreakAcceleration;
    public float delay;

    /// <summary>
    /// This field is never assigned, so it keeps the default loop, the enum's first value. Each
    /// switch on it has only that case.
    /// </summary>
    private type repeatScheme;

    /// <summary>
    /// The state starts as Idle, the first enum member, until CheckForStart sees the Playing world
    /// state.
    /// </summary>
    private WhaleState state;
    internal Transform cacheStartPosition;

    internal Transform cacheEndPosition;

    internal Transform cacheWhaleTransform;
    private bool SleepwalkerOnrail;

    private Animation cachedWhaleAnimation;
    private EntityMovement bobEntityMovement;

    public event EventHandler<PlayBobAnimationEventArgs> PlayBobAnimation;
    public event EventHandler<PlayTrainSoundEventArgs> TrainSoundEvent;
    public event EventHandler<WhaleAnimationEventArgs> TrainAimationEvent;

    private void Awake()
    {
        // The parent must hold children named RailStartPoint, RailEndPoint and WhaleContainer. A
        // missing start point or container makes the position copy below throw.
        GameObject target = transform.parent.gameObject;

        cacheStartPosition = target.transform.FindChild("RailStartPoint");
        cacheEndPosition = target.transform.FindChild("RailEndPoint");
        cacheWhaleTransform = target.transform.FindChild("WhaleContainer");

        cacheWhaleTransform.position = cacheStartPosition.position;
        cachedWhaleAnimation = transform.FindChild("Train").GetComponent<Animation>();
    }

    // Use this for initialization
    private void Start()
    {
        SetInvisible();
    }

    private void TrainEventHandler(object src, WhaleActionEventArgs wae)
    {
        switch (wae.WhaleAction)
        {
            case WhaleActionEventArgs.WhaleActionType.FireTrain:
                SleepwalkerOnrail = true;
                break;
            default:
                Debug.LogWarning("The whale Action was not recognized.");
                break;
        }
    }

    private void CheckForStart()
    {
        if (state == WhaleState.Idle && WorldState.CurrentState == WorldState.State.Playing)
        {
            SetVisible();
            state = WhaleState.Moving;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        CheckForStart();

        HandleState();
    }

    private void HandleState()
    {
        switch (state)
        {
            case WhaleState.Breaking:
                // Copying the event to a local before the null test guards against the last
                // handler unsubscribing in between. WhaleIdle is raised on every frame of braking.
                var aniEventHandler = TrainAimationEvent;
                if (aniEventHandler != null)
                {
                    aniEventHandler(null, new WhaleAnimationEventArgs(WhaleAnimationEventArgs.AnimationType.WhaleIdle));
                }

                // With speed 10, BreakAcceleration 20 and 0.02 s frames, speed drops 0.4 per frame
                // and reaches zero after 25 frames. Max clamps at 0 so the exact equality test
                // succeeds, and the field keeps the reduced value.
                whaleSpeed = Mathf.Max(whaleSpeed - BreakAcceleration * Time.deltaTime, 0f);
                if (whaleSpeed == 0f)
                {
                    state = WhaleState.Done;
                }

                // This moves along the train's own forward axis at the already-reduced speed, so
                // the frame that reaches zero makes no move.
                Rigidbody.MovePosition(Transform.position + (Transform.forward*whaleSpeed*Time.deltaTime));
                break;
            case WhaleState.Moving:
                var aniEvenHandler = TrainAimationEvent;
                if (aniEvenHandler != null)
                {
                    aniEvenHandler(null, new WhaleAnimationEventArgs(WhaleAnimationEventArgs.AnimationType.WhaleDrive));
                }
                Rigidbody.MovePosition(Transform.position + (Transform.forward*whaleSpeed*Time.deltaTime));
                break;
            case WhaleState.Waiting:
                // Waiting holds until SleepwalkerOnrail is true, which only TrainEventHandler
                // sets.
                if (SleepwalkerOnrail)
                {
                    SetVisible();

                    switch (repeatScheme)
                    {
                        case type.loop:
                            // Resets the container rather than this Transform, and turns it to
                            // face along the start point's forward.
                            cacheWhaleTransform.position = cacheStartPosition.position;
                            cacheWhaleTransform.LookAt(cacheStartPosition.position + cacheStartPosition.forward);
                            break;
                    }

                    state = WhaleState.Moving;
                }
                break;
            case WhaleState.Done:
                break;
        }
    }

    private void SetInvisible()
    {
        // Hiding disables every child renderer and light, stops the animation and raises
        // StopMoving so the moving sound halts.
        var renderers = GameObject.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            renderer.enabled = false;
        }

        var lights = GameObject.GetComponentsInChildren<Light>();
        foreach (var light in lights)
        {
            light.enabled = false;
        }

        cachedWhaleAnimation.Stop();

        var soundEventHandler = TrainSoundEvent;

        if (soundEventHandler != null) soundEventHandler(this, new PlayTrainSoundEventArgs(PlayTrainSoundEventArgs.SoundType.StopMoving));
    }

    private void SetVisible()
    {
        cachedWhaleAnimation.Play();

        var sounEventHandler = TrainSoundEvent;
        if (sounEventHandler != null)
        {
            sounEventHandler(this, new PlayTrainSoundEventArgs(PlayTrainSoundEventArgs.SoundType.StartMoving));
        }

        var renderers = GameObject.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            // Renderers on objects tagged Crtl stay disabled when the train reappears.
            if (renderer.gameObject.tag != "Crtl")
            {
                renderer.enabled = true;
            }
        }

        var lights = GameObject.GetComponentsInChildren<Light>();
        foreach (var light in lights)
        {
            light.enabled = true;
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (state == WhaleState.Idle)
        {
            return;
        }

        // Start and end markers are handled the same way: the train hides, snaps onto the marker
        // and waits, but only while SleepwalkerOnrail is false.
        if (!SleepwalkerOnrail && collider.gameObject.tag == "WhaleStart")
        {
            SetInvisible();
            Transform.position = collider.transform.position;
            switch (repeatScheme)
            {
                case type.loop:
                    state = WhaleState.Waiting;
                    break;
            }
        }
        else if (!SleepwalkerOnrail && collider.gameObject.tag == "WhaleEnd")
        {
            SetInvisible();
            Transform.position = collider.transform.position;
            switch (repeatScheme)
            {
                case type.loop:
                    state = WhaleState.Waiting;
                    break;
            }
        }
            // Determine which Sleepwalker needs to play the ani.
        else if (collider.gameObject.tag == "Sleepwalker")
        {
            // EntityMovement is read from the root of the hit object's hierarchy, and a missing
            // one is only logged.
            bobEntityMovement = collider.transform.root.GetComponent<EntityMovement>();

            if (bobEntityMovement == null)
            {
                Log.Debug("bobEntityMovement was not found");
            }

            state = WhaleState.Breaking;

            var soundEventHandler = TrainSoundEvent;
            if (soundEventHandler != null) soundEventHandler(this, new PlayTrainSoundEventArgs(PlayTrainSoundEventArgs.SoundType.Breaking));

            var aniEventHandler = PlayBobAnimation;
            if (TrainComeFromTheLeft())
            {
                if (aniEventHandler != null) aniEventHandler(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.TrainHitLeft));
            }
            else
            {
                if (aniEventHandler != null) aniEventHandler(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.TrainHitRight));    
            }

            SleepwalkerState.SetState(SleepwalkerState.State.Dead);
            AchievementUnlocker.UpdateADogAWhaleAchievement(ADogAWhaleAchievementType.Whale);
        }
    }

    private bool TrainComeFromTheLeft()
    {
        Log.Debug("bobEntityMovement = " + bobEntityMovement + ", cacheStartPosition=" + cacheStartPosition);
        // Bob's world position is turned into the parent's local space, where the start point's
        // localPosition also lives, and only x is compared. For example, Bob at local x 3 with the
        // start at x 10 gives true, so TrainHitLeft is raised.
        Vector3 bobLocalPosition = transform.parent.InverseTransformPoint(bobEntityMovement.Transform.position);
        return bobLocalPosition.x < cacheStartPosition.localPosition.x;
    }


    /// Scene draw debug lines
    private void OnDrawGizmos()
    {
        Debug.DrawLine(gameObject.transform.position, gameObject.transform.position + gameObject.transform.forward * 10);

        Vector3 start = transform.parent.gameObject.transform.FindChild("RailStartPoint").position;
        Vector3 end = transform.parent.gameObject.transform.FindChild("RailEndPoint").position;

        // The two rail lines are offset 1.7 units either side along world forward, not along the
        // rail's own axis.
        Debug.DrawLine(start - (1.7f*Vector3.forward), end - (1.7f*Vector3.forward));
        Debug.DrawLine(start + (1.7f*Vector3.forward), end + (1.7f*Vector3.forward));
    }
}
