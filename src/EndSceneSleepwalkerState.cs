/*
 * Tracks the end-scene sleepwalker's state in static properties, copies changes from the tagged
 * Sleepwalker's movement state, and pauses the game on request. SetState records the previous
 * state, raises StateChanged and broadcasts a matching animation through PlayAnimation. A Dead
 * state switches the world to Losing. SetPause starts a timed ShortPause with the sleepwalker
 * idle. Update ends that pause by resuming play, setting Walking and restarting the
 * EndSceneEntityMovement on this object from its Spawning state.
 */
using System;
using UnityEngine;

public class EndSceneSleepwalkerState : Script
{
    public enum State
    {
        Spawning,
        Idle,
        Walking,
        Falling,
        FallingToDeath,
        Dead,
        BeingBlown,
        Jumping,
        WaitingForTrain
    }

    public enum SubState
    {
        None,
        AboutToBeBlown,
        AboutToJump
    }

    public static SleepwalkerState.State CurrentState { get; private set; }

    public static SleepwalkerState.State PreviousState { get; private set; }

    /// <summary>
    /// Time.time at which Update ends the ShortPause started by SetPause.
    /// </summary>
    private static float endPauseAt;

    public static event EventHandler<PlayBobAnimationEventArgs> PlayAnimation;
    public static event EventHandler<SleepwalkerStateChangedEventArgs> StateChanged;

    public static void SetState(SleepwalkerState.State state)
    {
        // Setting the current state again raises no events.
        if (CurrentState == state)
        {
            return;
        }

        PreviousState = CurrentState;
        CurrentState = state;

        HandleStateChanged();
    }

    void Awake()
    {
        // Static events outlive the object, so any handlers added before this Awake are dropped,
        // and subscribers must attach after it runs.
        PlayAnimation = null;
        StateChanged = null;

        var sleepwalker = GameObject.FindGameObjectWithTag("Sleepwalker");
        if (sleepwalker != null)
        {
            EntityMovement em;

            if ((em = sleepwalker.GetComponent<EntityMovement>()) != null)
            {
                em.state.StateChanged += MovementStateChanged;
            }
        }

        // Reset sets Idle directly, so it raises no events and leaves PreviousState unchanged.
        Reset();
    }

    void Start()
    {
        //Default animation is idle
        var ae = PlayAnimation;
        // Only handlers already attached when Start runs receive this initial Idle animation.
        if (ae != null)
        {
            ae(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Idle));
        }

        if (SleepwalkerSpawnpoint.Instance != null)
        {
            SleepwalkerSpawnpoint.Instance.SetToPosition(GameObject);
        }
    }

    void Update()
    {
        //Unpause when pause is over
        if (WorldState.CurrentState == WorldState.State.ShortPause && Time.time >= endPauseAt)
        {
            WorldState.SetState(WorldState.State.Playing);
            SetState(SleepwalkerState.State.Walking);

            // This object needs an EndSceneEntityMovement component for this step.
            var em = GameObject.GetComponent<EndSceneEntityMovement>();
            em.state.CurrentState = EntityMovementStates.State.Spawning;
            em.moves = true;
        }
    }

    void MovementStateChanged(object sender, EntityMovementStates.StateChangedEventArgs e)
    {
        // Only these five movement states are copied, and any other value leaves the sleepwalker
        // state unchanged.
        switch (e.State)
        {
            case EntityMovementStates.State.Idle:
                SetState(SleepwalkerState.State.Idle);
                break;
            case EntityMovementStates.State.Spawning:
                SetState(SleepwalkerState.State.Spawning);
                break;
            case EntityMovementStates.State.Walking:
                SetState(SleepwalkerState.State.Walking);
                break;
            case EntityMovementStates.State.BeingBlown:
                SetState(SleepwalkerState.State.BeingBlown);
                break;
            case EntityMovementStates.State.Jumping:
                SetState(SleepwalkerState.State.Jumping);
                break;
        }
    }

    private static void HandleStateChanged()
    {
        var sce = StateChanged;
        if (sce != null)
        {
            // StateChanged subscribers see the new state before any animation event for that state
            // is raised.
            sce(null, new SleepwalkerStateChangedEventArgs(PreviousState, CurrentState));
        }


        // Spawning and Idle both request the Idle animation, while Falling, BeingBlown and
        // FallingToDeath raise nothing here.
        switch (CurrentState)
        {
            case SleepwalkerState.State.Spawning:
                var ae = PlayAnimation;
                if (ae != null)
                {
                    ae(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Idle));
                }
                break;
            case SleepwalkerState.State.Idle:
                ae = PlayAnimation;
                if (ae != null)
                {
                    ae(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Idle));
                }
                break;
            case SleepwalkerState.State.Walking:
                ae = PlayAnimation;
                if (ae != null)
                {
                    ae(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Walking));
                }
                break;
            case SleepwalkerState.State.Falling:
                break;
            case SleepwalkerState.State.Dead:
                WorldState.SetState(WorldState.State.Losing);
                break;
            case SleepwalkerState.State.BeingBlown:
                break;
            case SleepwalkerState.State.FallingToDeath:

                break;
            default:
                break;
        }
    }

    public static void SetPause(float pause)
    {
        // Update waits for this ShortPause, together with the Idle state set below, before it
        // resumes play.
        endPauseAt = Time.time + pause;
        WorldState.SetState(WorldState.State.ShortPause);
        SetState(SleepwalkerState.State.Idle);
    }

    public static void Reset()
    {
        CurrentState = SleepwalkerState.State.Idle;
    }
}
