/*
 * Snaps this object's position and facing to the grid to describe where a glove starts and which
 * way it points, raised a given height above the grid surface.
 */
using UnityEngine;

public class GloveDirectionChanger : Script
{
	public GloveInformation GetGloveInformation(float height)
	{
		Vector3 nearestPosition = Grid.GetNearestWholeGridPosition(Transform.position);

		return new GloveInformation()
		{
			Direction = Grid.GetNearestGridDirection(Transform.forward),
			StartPosition = nearestPosition.ReplaceY(Grid.GetHeight(nearestPosition) + height)
		};
	}

	public Vector3 GetDirection()
	{
		return Grid.GetNearestGridDirection(Transform.forward);
	}
}
