/*
 * Builds the line an entity follows over this slope block from its position, facing and height.
 */
using UnityEngine;

public class SlopeGravity : Script
{
	public float height = 1f;

	public SlopeInformation GetSlopeInformation(float entityHeight)
	{
		Vector3 direction = Grid.GetNearestGridDirection(Transform.forward);
		// The block centre moved half a block back along the facing gives the low edge: (2, 1.2,
		// 3) facing forward gives (2, 1.2, 2.5).
		Vector3 start = Grid.GetNearestWholeGridPosition(Transform.position) - direction * (Grid.blockSize.z / 2f);
		// The height becomes the block floor plus the entity height: for y 1.2 the floor is 0.5,
		// so 1.0 for entity height 0.5.
		start = start.ReplaceY(Grid.GetHeight(start) + entityHeight);
		// One block forward and height up: (2, 2, 3.5) in the example.
		Vector3 end = start + direction * Grid.blockSize.z + Vector3.up * height;

		return new SlopeInformation
		{
			ID = GetInstanceID(),
			StartPosition = start,
			EndPosition = end,
			Rotation = Quaternion.FromToRotation(direction, end - start)
		};
	}
}
