/*
 * Keeps one static state for the sleepwalker, fed mainly by the movement component's state
 * changes, and broadcasts each change through static events. HandleStateChanged turns some states
 * into animation requests and turns Dead into the world's Losing state. SetPause and Update
 * together form a timed pause that ends by restarting the walk.
 */
using System;
using UnityEngine;

public class SleepwalkerStateChangedEventArgs : EventArgs
{
	public SleepwalkerStateChangedEventArgs(SleepwalkerState.State previousState, SleepwalkerState.State currentState)
	{
		PreviousState = previousState;
		CurrentState = currentState;
	}

	public SleepwalkerState.State PreviousState { get; private set; }
	public SleepwalkerState.State CurrentState { get; private set; }
}

public class SleepwalkerState : Script
{
	/// <summary>
	/// Both events are raised with a null sender, and the args carry the details.
	/// </summary>
	public static event EventHandler<PlayBobAnimationEventArgs> PlayAnimation;
	public static event EventHandler<SleepwalkerStateChangedEventArgs> StateChanged;

	public enum SubState
	{
		None,
		AboutToBeBlown,
		AboutToJump
	}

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
		WaitingForTrain,
		Landing
	}

	/// <summary>
	/// A repeated state is ignored except on the two level-one scenes. There, Walking then Walking
	/// again still sets PreviousState to Walking and re-runs the handlers.
	/// </summary>
	public static void SetState(State state)
	{
		if (!isLevelOne && CurrentState == state) return;
		PreviousState = CurrentState;
		CurrentState = state;
		HandleStateChanged();
	}
	
	public static State CurrentState { get; private set; }
	public static State PreviousState { get; private set; }

	void Awake()
	{
		// Static events outlive scene loads, so this drops handlers left by objects from the
		// previous scene.
		PlayAnimation = null;
		StateChanged = null;

		isLevelOne = Application.loadedLevelName == "W1 01 - Basic intro" ||
		             Application.loadedLevelName == "W1 01 - Basic intro HARD";

		GameObject bobObject = GameObject.FindGameObjectWithTag("Sleepwalker");
		if (bobObject != null)
		{
			sleepWalkerMovement = bobObject.GetComponent<EntityMovement>();
			if (sleepWalkerMovement != null)
			{
				// From here on, movement state changes drive this class through
				// MovementStateChanged.
				sleepWalkerMovement.state.StateChanged += MovementStateChanged;
			}
		}

		// Sets Idle without raising any events.
		Reset();
	}

	void Start()
	{
		if (PlayAnimation != null)
			PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Idle));

		if (SleepwalkerSpawnpoint.Instance != null) 
			SleepwalkerSpawnpoint.Instance.SetToPosition(this.GameObject);
	}
	
	void Update()
	{
		// Ends a pause begun by SetPause on the first frame at or after its end time. It resumes
		// the world, sets Walking and restarts movement from Spawning.
		if (WorldState.CurrentState == WorldState.State.ShortPause && Time.time >= endPauseAt)
		{
			WorldState.SetState (WorldState.State.Playing);
			SetState (State.Walking);
			EntityMovement entityMovement = GameObject.GetComponent<EntityMovement> ();
			entityMovement.state.CurrentState = EntityMovementStates.State.Spawning;
			entityMovement.moves = true;
		}
	}

	/// <summary>
	/// Maps each listed movement state to the matching state here, and any other movement state is
	/// ignored.
	/// </summary>
	private void MovementStateChanged(object sender, EntityMovementStates.StateChangedEventArgs e)
	{
		switch (e.State)
		{
		case EntityMovementStates.State.Idle:
			SetState(State.Idle);
			break;
		case EntityMovementStates.State.Spawning:
			SetState(State.Spawning);
			break;
		case EntityMovementStates.State.Walking:
			SetState(State.Walking);
			break;
		case EntityMovementStates.State.BeingBlown:
			SetState(State.BeingBlown);
			break;
		case EntityMovementStates.State.Jumping:
			SetState(State.Jumping);
			break;
		case EntityMovementStates.State.Landing:
			SetState(State.Landing);
			break;
		case EntityMovementStates.State.Dead:
			SetState(State.Dead);
			break;
		}
	}

	private static void HandleStateChanged()
	{
		// Listeners are told before the per-state action runs.
		if (StateChanged != null)
			StateChanged(null, new SleepwalkerStateChangedEventArgs(PreviousState, CurrentState));

		switch(CurrentState)
		{
		case State.Spawning:
			break;
		case State.Idle:
			if (PlayAnimation != null)
				PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Idle));
			break;
		case State.Walking:
			// On level one the walk animation needs movement to be enabled. SleepwalkerStart
			// enables it before setting Walking, so the animation plays.
			if (isLevelOne)
			{
				if (sleepWalkerMovement.moves && PlayAnimation != null)
					PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Walking));
			}
			else
			{
				if (PlayAnimation != null)
					PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Walking));
			}
			break;
		case State.Falling:
			break;
		case State.Dead:
			WorldState.SetState(WorldState.State.Losing);
			break;
		case State.BeingBlown:
			break;
		case State.FallingToDeath:
			break;
		case State.Landing:
			if (PlayAnimation != null)
				PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.Landing));
			break;
		}
	}

	/// <summary>
	/// For example, SetPause(2) at Time.time 10 sets endPauseAt to 12.
	/// </summary>
	public static void SetPause(float pause)
	{
		endPauseAt = Time.time + pause;
		WorldState.SetState (WorldState.State.ShortPause);
		SetState (State.Idle);
	}

	/// <summary>
	/// Leaves PreviousState unchanged.
	/// </summary>
	public static void Reset()
	{
		CurrentState = State.Idle;
	}

	private static float endPauseAt;
	private static EntityMovement sleepWalkerMovement;
	private static bool isLevelOne;
}
