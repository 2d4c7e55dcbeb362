/*
 * Each frame shows or hides every renderer under this object, as isActive says.
 */
using UnityEngine;

public class Tutorial : Script
{
	public bool isActive;

	void Update()
	{
		foreach (Renderer hint in GameObject.GetComponentsInChildren<Renderer>())
			hint.enabled = isActive;
	}
}
