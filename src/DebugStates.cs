using UnityEngine;

public class DebugStates : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
	}


}
