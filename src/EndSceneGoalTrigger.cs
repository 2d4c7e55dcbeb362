/*
 * When the Sleepwalker enters this trigger, listeners are told to play FallOnBed, the world
 * switches to YouWin, and two seconds later the player state becomes Despawning.
 */
using UnityEngine;
using System.Collections;

public class EndSceneGoalTrigger : Script {

    public event System.EventHandler<PlayBobAnimationEventArgs> PlayAnimation;

    private void OnTriggerEnter(Collider other) {

        // If the sleepwalker enters the trigger
        if (other.tag == "Sleepwalker") {
            // Raising the event with no subscribers would throw, hence the null check.
            if(PlayAnimation != null) PlayAnimation(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.FallOnBed));

            StartCoroutine (DespawnAni ());
            WorldState.SetState(WorldState.State.YouWin);
        }
    }

	private IEnumerator DespawnAni(){
		yield return new WaitForSeconds (2);
		PlayerState.SetState (PlayerState.State.Despawning);
	}
}
