using UnityEngine;

public class PortalScript : Script
{
	public PortalScript linkedPortal;

	// the block in front of the linked portal, where entities come out
	public Vector3 FrontPosition()
	{
		Transform exit = linkedPortal != null ? linkedPortal.Transform : Transform;
		return exit.position + exit.forward * Grid.blockSize.z;
	}
}
