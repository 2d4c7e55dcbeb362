using UnityEngine;

// the direction the dog falls in, and whether it stands on a slope or in a gravity changer
public class PlayerGravityHandler : Script
{
	public Vector3 gravityDirection = Vector3.down;

	public bool OnSlope { get; private set; }
	public bool InGravityChanger { get; private set; }
}
