/*
 * Holds one public interpolating flag on a Script component.
 */
using UnityEngine;

public class ObjectSpawner : Script
{
	public bool interpolating;
}
