/*
 * Combines the menu pause and fast-forward flags into one time state and applies it to Unity's
 * time scale. Setting either flag recomputes the state, and fast-forward time is measured in real
 * seconds and passed to the achievement counter when it ends. Pitch gives the sound speed that
 * matches the state.
 */
using UnityEngine;

public static class TimeManager
{
	public enum State
	{
		Running,
		Paused,
		FastForward
	}

	private const float NORMAL_SPEED = 1f;
	private const float FAST_FORWARD_SPEED = 2f;

	private static bool menuPause;
	private static bool fastForward;
	private static float fastForwardStart;
	private static State currentState = State.Running;

	public static State CurrentState
	{
		get { return currentState; }
	}

	public static bool IsPaused
	{
		get { return currentState == State.Paused; }
	}

	public static bool MenuPause
	{
		get { return menuPause; }
		set
		{
			menuPause = value;
			UpdateState();
		}
	}

	public static bool FastForward
	{
		get { return fastForward; }
		set
		{
			// Only a change counts: turning on records the real start time, turning off reports
			// that start time.
			if (value && !fastForward)
				fastForwardStart = Time.realtimeSinceStartup;
			else if (!value && fastForward)
				AchievementUnlocker.IncreaseFastforwardAmount(fastForwardStart);
			fastForward = value;
			UpdateState();
		}
	}

	// pitch for the game sounds, following the game speed (sounds keep their pitch while paused)
	public static float Pitch
	{
		get { return currentState == State.FastForward ? FAST_FORWARD_SPEED : NORMAL_SPEED; }
	}

	private static void UpdateState()
	{
		// Pause wins over fast forward; with both off the state is Running.
		State state = menuPause ? State.Paused : (fastForward ? State.FastForward : State.Running);
		// An unchanged state writes nothing and logs nothing.
		if (state == currentState)
			return;

		Log.Debug("TimeManager: " + currentState + " -> " + state);
		currentState = state;

		switch (currentState)
		{
			case State.Paused:
				// A scale of 0 stops all scaled delta time until the state changes.
				Time.timeScale = 0f;
				break;
			case State.FastForward:
				Time.timeScale = FAST_FORWARD_SPEED;
				break;
			default:
				Time.timeScale = NORMAL_SPEED;
				break;
		}
	}
}
