/*
 * Holds the sleepwalker still until an object whose root is tagged Player enters this trigger,
 * then lets it walk, sets the shared state to Walking and destroys the trigger.
 */
using UnityEngine;

public class SleepwalkerStart : MonoBehaviour 
{
	private EntityMovement sleepwalkerMovement;
	private bool move;

	void Start () 
	{
		Transform sleepWalkerTransform = GameObject.FindGameObjectWithTag ("Sleepwalker").transform.root;
		sleepwalkerMovement = sleepWalkerTransform.GetComponent<EntityMovement> ();
		move = false; 
		sleepwalkerMovement.stopWhenFalling = false;
	}

	void Update()
	{
		// Rewritten every frame, so the sleepwalker stays still until the trigger sets the flag.
		sleepwalkerMovement.moves = move;
	}
	
	void OnTriggerEnter(Collider collider)
	{
		if (collider.transform.root.tag != "Player") return;
		
		move = true;
		sleepwalkerMovement.moves = true;
		
		SleepwalkerState.SetState(SleepwalkerState.State.Walking);
		
		Destroy(this.gameObject);
	}
}
