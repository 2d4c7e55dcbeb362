/*
 * Draws a radius-one sphere gizmo at this object's position in the editor.
 */
using UnityEngine;

public class DisplayGizmo : Script {	

	private void OnDrawGizmos()
	{
		Gizmos.DrawSphere(Transform.position, 1F);
	}
}
