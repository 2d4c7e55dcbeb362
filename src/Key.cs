/*
 * Keys take part only on hard difficulty and are destroyed otherwise. Each live key sits in a
 * static set, so the set size is the number of keys not yet collected. About 4 seconds into the
 * level each key drops from fallHeight above its rest point while its shadow fades in. A
 * Sleepwalker-tagged collider collects it, which hides it, removes it from the set and raises
 * KeyCountChanged. When the sleepwalker enters Spawning, collected keys return, fall again and the
 * door rechecks its keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyPickupEventArgs : System.EventArgs {
	public KeyPickupEventArgs(int keysLeft) { 
		KeysLeft = keysLeft;
	}
	public int KeysLeft { get; private set; }
}

public class Key : Script
{
	bool firstSpawn;
	/// <summary>
	/// Shared by every key; KeysLeft and HasAllKeys read its count.
	/// </summary>
	static HashSet<Key> keys = new HashSet<Key>();
	/// <summary>
	/// Cleared in each key's Awake, so listeners must subscribe after that, for example in Start.
	/// </summary>
	public static event System.EventHandler<KeyPickupEventArgs> KeyCountChanged;
	DoorOpener Door;
	public static bool HasAllKeys { 
		get {
			return KeysLeft < 1;
		}
	}
	public static int KeysLeft {
		get {
			return keys.Count;
		}
	}
	Material shadow;
	Transform shadowTransform;
	Transform modelTransform;
	Vector3 shadowStartPosition;
	public float fallHeight = 10.0f;
	public float fallSpeed = 9.81f;
	System.EventHandler<SleepwalkerStateChangedEventArgs> handler;
	
	void Awake() {
		// Shadow and model must both sit under a child named "Container".
		shadowTransform = Transform.FindChild("Container").FindChild("Shadow");
		modelTransform = Transform.FindChild("Container").FindChild("Model");
		shadow = shadowTransform.GetComponent<Renderer>().material;
		Door = GameObject.Find("Door").GetComponent<DoorOpener>();
		// Rest position; every drop and fall ends here.
		position = Transform.position;
		KeyCountChanged = null;
		if (SceneManager.Instance.IsHard) {
			keys.Add(this);
			SetVisible(false);
		}
		else {
			Destroy();
		}
	}
	void Start () {
		handler = SleepwalkerStateChanged;
		SleepwalkerState.StateChanged += handler;
		if (SceneManager.Instance.IsHard) {
			shadowStartPosition = shadowTransform.position;
		}
	}

	void SleepwalkerStateChanged (object sender, SleepwalkerStateChangedEventArgs e)
	{
		if (e.CurrentState == SleepwalkerState.State.Spawning) {
			Spawn();
		}
	}
	
	void Update () {
		if (SceneManager.Instance.IsHard) {
			Quaternion rotation = Quaternion.Euler(new Vector3(90.0f, 90.0f, 0));
			shadowTransform.rotation = modelTransform.rotation * rotation;
			// Runs once, the first frame past 4 seconds of level time; later drops come from
			// Spawn.
			if (!firstSpawn && Time.timeSinceLevelLoad > 4.0f) {
				spawning = true;
				Transform.position = position + Vector3.up * fallHeight;
				SetVisible(true);
				firstSpawn = true;
			}
		}
	}
	void SetVisible(bool visible) {
		// The shadow starts fully transparent; HandleSpawn raises it while the key falls.
		SetShadowVisibility(0);
		foreach (var r in GetComponentsInChildren<Renderer>()) {
			r.enabled = visible;
		}
	}
	void Destroy() {
		Destroy(GameObject);
		Destroy(shadowTransform.gameObject);
	}
	void OnTriggerEnter (Collider collider)
	{
		if (collider.tag != "Sleepwalker") return;
		Pickup();
	}
	
	void OnDestroy() {
		keys.Remove(this);
		if (handler != null)
			SleepwalkerState.StateChanged -= handler;
	}
	
	bool pickedUp;
	bool spawning;
	
	void Pickup() {
		// Guards against more than one trigger contact in a row removing the key twice or firing
		// the event again.
		if (pickedUp) return;
		Audio.Play();
		SetVisible(false);
		keys.Remove(this);
		pickedUp = true;
		if (KeyCountChanged != null)
			KeyCountChanged(this, new KeyPickupEventArgs(KeysLeft));
	}
	void Spawn() {
		// Keys still in the field are left as they are; only collected ones come back.
		if (!pickedUp) return;
		pickedUp = false;
		keys.Add(this);
		Transform.position = position + Vector3.up * fallHeight;
		SetVisible(true);
		spawning = true;
		Door.CheckKeys();
	}
	/// <summary>
	/// Fall motion uses Time.deltaTime, which inside FixedUpdate gives the fixed step.
	/// </summary>
	void FixedUpdate() {
		HandleSpawn();
	}
	Vector3 position;
	
	void HandleSpawn() {
		if (!spawning) return;
		Transform.position = Vector3.MoveTowards(Transform.position, position, fallSpeed * Time.deltaTime);
		shadowTransform.position = shadowStartPosition;
		// Shadow opacity grows as the key nears rest: with fallHeight 10 and the key 5 units up, t
		// = 1 - 5/10 = 0.5.
		float t = 1.0f - (Transform.position.y - position.y) / fallHeight;
		SetShadowVisibility(t);
		// Squared distance 0.01 means within 0.1 units; the key then snaps to rest and the shadow
		// goes fully opaque.
		if (Vector3.SqrMagnitude(Transform.position - position) <= 0.01f) {
			Transform.position = position;
			spawning = false;
			SetShadowVisibility(1);
		}
	}
	void SetShadowVisibility(float t) {
		shadow.SetFloat("_Opacity", t);
	}
}
