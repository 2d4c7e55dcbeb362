/*
 * On Awake, spawns the trailer prefab at the origin unless the loaded level is named End Scene.
 */
using UnityEngine;

public class InstatiateTrailer : Script {

	public Transform TrailerPrefab;

	void Awake() {
		if(Application.loadedLevelName != "End Scene")
			Instantiate(TrailerPrefab, Vector3.zero, Quaternion.identity);
	}
}
