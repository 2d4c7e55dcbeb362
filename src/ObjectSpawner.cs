using UnityEngine;

// brings an object into the level; the dog leaves it alone while it is still interpolating into place
public class ObjectSpawner : Script
{
	public bool interpolating;
}
