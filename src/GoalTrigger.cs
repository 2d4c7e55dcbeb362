/*
 * When an object tagged Sleepwalker enters the trigger, raises PlayAnimation with the fall-on-bed
 * animation, marks the level complete and sets the world state to YouWin.
 */
using System;
using UnityEngine;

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
