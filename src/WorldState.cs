/*
 * Holds the game's global state and sub-state in static fields, which any script reads, and
 * changes through SetState and SetSubState. Setting the value already held does nothing. Any other
 * change is logged, and entering FadeIn or Playing raises the dog and clock animation events with
 * a null sender. ResetAllStates puts both values back to their start values without raising any
 * event.
 */
using System;
using UnityEngine;

public static class WorldState
{
	public static event EventHandler<PlayDogAnimationEventArgs> PlayDogAnimation;
	public static event EventHandler<PlayClockAnimationEventArgs> PlayClockAnimation;

	public enum State
	{
		FadeIn,
		Intro,
		EarlyTutorial,
		PrePlay,
		ShortPause,
		Playing,
		Losing,
		Outro,
		YouWin,
		GameOver,
		FadeOut
	}

	public enum SubState
	{
		None,
		OnTheWayToDestruction
	}

	private static State currentState = State.FadeIn;
	private static SubState currentSubState = SubState.None;

	public static State CurrentState
	{
		get { return currentState; }
	}

	public static SubState CurrentSubState
	{
		get { return currentSubState; }
	}

	public static void SetState(State state)
	{
		if (currentState == state)
			return;

		Log.Debug("WorldState: " + currentState + " -> " + state);
		currentState = state;

		switch (state)
		{
			case State.FadeIn:
				RaiseDogAnimation(PlayDogAnimationEventArgs.AnimationType.Idle);
				RaiseClockAnimation(PlayClockAnimationEventArgs.ClockAnimation.Idle);
				break;
			case State.Playing:
				RaiseDogAnimation(PlayDogAnimationEventArgs.AnimationType.Idle);
				RaiseClockAnimation(PlayClockAnimationEventArgs.ClockAnimation.Running);
				break;
		}
	}

	public static void SetSubState(SubState subState)
	{
		if (currentSubState == subState)
			return;

		Log.Debug("WorldState sub state: " + currentSubState + " -> " + subState);
		currentSubState = subState;
	}

	public static void ResetAllStates()
	{
		Log.Debug("WorldState: reset");
		currentState = State.FadeIn;
		currentSubState = SubState.None;
	}

	private static void RaiseDogAnimation(PlayDogAnimationEventArgs.AnimationType type)
	{
		// Skips the call when nothing has subscribed, since invoking a null event would throw.
		if (PlayDogAnimation != null)
			PlayDogAnimation(null, new PlayDogAnimationEventArgs(type));
	}

	private static void RaiseClockAnimation(PlayClockAnimationEventArgs.ClockAnimation type)
	{
		if (PlayClockAnimation != null)
			PlayClockAnimation(null, new PlayClockAnimationEventArgs(type));
	}
}
