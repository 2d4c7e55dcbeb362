/*
 * Keeps the player's movement and interaction state in static fields shared by every caller.
 * SetState for a movement state only writes the current value. The component's Update notices the
 * change by comparing it with previousState, reacts, then records it. Interaction states store
 * their previous value directly in SetState.
 */
using UnityEngine;

public class PlayerState : Script
{

    /// <summary>
    /// Indeholder mulige states for spilleren.
    /// </summary>
    public enum State
    {
        Idle,
        LongIdle,
        Spawning,
        Despawning,
        Landing,
        Walking,
        FallingLong,
        FallingShort
    }

    public enum InteractingState
    {
        Idle,
        PickingUp,
        PickedUpApple,
        PickedUpFish,
        Dropping
    }

    private static State currentState;
    /// <summary>
    /// Indeholder spillerens current state.
    /// </summary>
    public static State CurrentState
    {
        get
        {
            return currentState;
        }
    }

    private static State previousState;
    /// <summary>
    /// Indeholder spillerens previous state.
    /// </summary>
    public static State PreviousState
    {
        get
        {
            return previousState;
        }
    }

    public static InteractingState CurrentInteractingState
    {
        get { return currentInteractingState; }
    }

    public static InteractingState PreviousInteractingState
    {
        get { return previousInteractingState; }
    }

    private static InteractingState currentInteractingState;
    private static InteractingState previousInteractingState;

    /// <summary>
    /// This leaves previousState alone so that HandleState can see the change on its next Update.
    /// </summary>
    public static void SetState(State state)
    {
        currentState = state;
    }

    public static void SetState(InteractingState state)
    {
        previousInteractingState = currentInteractingState;
        currentInteractingState = state;
    }
    /// <summary>
    /// Hvorvidt spillerens state er ændret.
    /// </summary>
    /// <value><c>true</c> if state changed; otherwise, <c>false</c>.</value>
    private bool StateChanged
    {
        get
        {
            return currentState != previousState;
        }
    }

    private void Awake()
    {
        // Resets the current state to Idle and hides child projectors until the player spawns.
        PlayerState.Reset();
        foreach (Projector p in GameObject.GetComponentsInChildren<Projector>()) {
            p.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        HandleState();
    }

    /// <summary>
    /// Styre hvad der skal ske hvis spillerens state ændre sig.
    /// </summary>
    private void HandleState()
    {
        if (StateChanged)
        {
            switch (currentState)
            {
                case State.Idle:
                    break;
                case State.Spawning:
                    // Projectors are re-enabled only when a spawnpoint exists in the scene.
                    if(PlayerSpawnpoint.Instance != null)
                    {
                        foreach (Projector p in GameObject.GetComponentsInChildren<Projector>())
                        {
                            p.enabled = true;
                        }
                    }
                    break;
            }
            // Recording the state here makes the switch run once per change; setting the same
            // state again is not a change.
            previousState = currentState;
            }

        // This is called every frame, whether or not the state changed.
        PlayerAnimationHandler.HandleStateChanged();
    }

    public static void Reset() {
        // Only the current movement state is reset; the previous state and the interaction states
        // keep their values.
        currentState = State.Idle;
    }
}

/// <summary>
/// Håndtere de relevante utilities for PlayState.
/// </summary>
public static class PlayerStateUtility
{
    /// <summary>
    /// Idle and LongIdle both count as idle; the helpers below group the falling and picked-up
    /// states in the same way.
    /// </summary>
    public static bool IsIdle(this PlayerState.State state) {
        return (state == PlayerState.State.Idle) || state == PlayerState.State.LongIdle;
    }

    public static bool IsFalling(this PlayerState.State state) {
        return (state == PlayerState.State.FallingShort) || state == PlayerState.State.FallingLong;
    }

    public static bool IsPickedUp(this PlayerState.InteractingState state) {
        return (state == PlayerState.InteractingState.PickedUpApple) || state == PlayerState.InteractingState.PickedUpFish;
    }
}
