using System;
using UnityEngine;

// the bed: when the sleepwalker reaches it he falls onto it and the level is won
public class GoalTrigger : Script
{
	public event EventHandler<PlayBobAnimationEventArgs> PlayAnimation;

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag != "Sleepwalker")
			return;

		if (PlayAnimation != null)
			PlayAnimation(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.FallOnBed));

		SceneManager.Instance.MarkAsComplete();
		WorldState.SetState(WorldState.State.YouWin);
	}
}
