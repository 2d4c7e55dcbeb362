using UnityEngine;

public static class Grid
{
	public static Vector3 blockSize = Vector3.one;

	// margin for positions that lie on a block already, when rounding towards a direction
	private const float EPSILON = 0.01f;

	private static readonly Vector3[] gridDirections = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };
	private static readonly Vector3[] worldDirections = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left, Vector3.up, Vector3.down };

	// the nearest block position on the ground plane, the height is kept
	public static Vector3 GetNearestWholeGridPosition(Vector3 position)
	{
		return new Vector3(
			Mathf.Round(position.x / blockSize.x) * blockSize.x,
			position.y,
			Mathf.Round(position.z / blockSize.z) * blockSize.z);
	}

	// the nearest block position, rounded towards direction along the axis it points at
	public static Vector3 GetNearestWholeGridPosition(Vector3 position, Vector3 direction)
	{
		Vector3 gridDirection = GetNearestGridDirection(direction);
		return new Vector3(
			RoundTowards(position.x, blockSize.x, gridDirection.x),
			position.y,
			RoundTowards(position.z, blockSize.z, gridDirection.z));
	}

	// the nearest of the four directions along the ground, zero for a zero or vertical vector
	public static Vector3 GetNearestGridDirection(Vector3 direction)
	{
		return GetNearestDirection(direction, gridDirections);
	}

	// the nearest of the six world axis directions
	public static Vector3 GetNearestWorldDirection(Vector3 direction)
	{
		return GetNearestDirection(direction, worldDirections);
	}

	// a quarter turn clockwise seen from above: forward, right, back, left
	public static Vector3 RotateGridDirectionClockwise(Vector3 direction)
	{
		Vector3 gridDirection = GetNearestGridDirection(direction);
		for (int i = 0; i < gridDirections.Length; i++)
		{
			if (gridDirections[i] == gridDirection)
			{
				return gridDirections[(i + 1) % gridDirections.Length];
			}
		}
		return Vector3.zero;
	}

	// the height of the floor of the block at position
	public static float GetHeight(Vector3 position)
	{
		return (Mathf.Round(position.y / blockSize.y) - 0.5f) * blockSize.y;
	}

	public static Rect AddOffset(Rect rect, Vector2 offset)
	{
		return new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
	}

	// a direction that points along none of them has no nearest one
	private static Vector3 GetNearestDirection(Vector3 direction, Vector3[] directions)
	{
		Vector3 nearest = direction.ToClosestDirection(directions);
		return Vector3.Dot(direction, nearest) > 0f ? nearest : Vector3.zero;
	}

	private static float RoundTowards(float value, float size, float direction)
	{
		float blocks = value / size;
		if (direction > 0)
			blocks = Mathf.Ceil(blocks - EPSILON);
		else if (direction < 0)
			blocks = Mathf.Floor(blocks + EPSILON);
		else
			blocks = Mathf.Round(blocks);
		return blocks * size;
	}
}
