/*
 * Plays the dog animation clip that matches the current player state, cross-fading between clips
 * when the state changes. The Animation component and the last played state are held statically,
 * so they persist across calls; HandleStateChanged has to be called for each state change.
 */
using UnityEngine;

public static class PlayerAnimationHandler
{
	private static Animation dogAnimation;
	private static PlayerState.State playedState;

	// how long the spawn jump takes, the spawn animation is played to last as long
	public static float SpawnTime { private get; set; }

	public static void HandleStateChanged()
	{
		// The first call finds the player by tag and starts the current clip directly; if the
		// player or its Animation is missing it returns, and a later call tries again.
		if (dogAnimation == null)
		{
			GameObject player = GameObject.FindWithTag("Player");
			if (player == null)
				return;
			dogAnimation = player.GetComponentInChildren<Animation>();
			if (dogAnimation == null)
				return;
			playedState = PlayerState.CurrentState;
			dogAnimation.Play(ClipName(playedState));
		}
		// Nothing happens while the state stays the same.
		if (playedState == PlayerState.CurrentState)
			return;

		playedState = PlayerState.CurrentState;
		string clip = ClipName(playedState);
		if (playedState == PlayerState.State.Spawning && dogAnimation[clip] != null && SpawnTime > 0f)
			dogAnimation[clip].speed = dogAnimation[clip].length / SpawnTime;
		dogAnimation.CrossFade(clip, 0.1f);
	}

	private static string ClipName(PlayerState.State state)
	{
		switch (state)
		{
			case PlayerState.State.LongIdle:
				return "DogLongIdle";
			case PlayerState.State.Spawning:
			// Spawning and despawning share the jump clip.
			case PlayerState.State.Despawning:
				return "DogJump";
			case PlayerState.State.Landing:
				return "DogLand";
			case PlayerState.State.Walking:
				return "DogWalk";
			case PlayerState.State.FallingShort:
			case PlayerState.State.FallingLong:
				return "DogFall";
			default:
				// Any state not listed plays the idle clip.
				return "DogIdle";
		}
	}
}
