/*
 * Marks one waypoint of a camera path, linked through nextNode. In the editor it draws a yellow
 * sphere and a line to the next node.
 */
using UnityEngine;

public class CameraPathNode : Script
{
	public CameraPathNode nextNode;

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(Transform.position, 1f);
		if (nextNode != null)
		{
			Gizmos.DrawLine(Transform.position, nextNode.transform.position);
		}
	}
}
