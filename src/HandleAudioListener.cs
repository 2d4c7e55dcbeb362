/*
 * Spawns a listener from a prefab at start and moves it to this object's position on every physics
 * step.
 */
using UnityEngine;

public class HandleAudioListener : Script {

	public Transform listenerPrefab;

	private Transform listener;

	// Use this for initialization
	void Start () {
		this.listener = Instantiate(this.listenerPrefab, Vector3.zero, Quaternion.identity) as Transform;
	}
	
	/// <summary>
	/// Relies on Start having already created the listener.
	/// </summary>
	void FixedUpdate () {
		this.UpdateListenerPosition();
	}

	void UpdateListenerPosition () {

		Vector3 pos = this.Transform.position;
		this.listener.position = pos;
	}
}
