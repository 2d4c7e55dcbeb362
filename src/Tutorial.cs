using UnityEngine;

// a tutorial hint in the level, shown while it is active
public class Tutorial : Script
{
	public bool isActive;

	void Update()
	{
		foreach (Renderer hint in GameObject.GetComponentsInChildren<Renderer>())
			hint.enabled = isActive;
	}
}
