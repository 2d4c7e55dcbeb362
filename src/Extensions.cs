/*
 * Small helpers for Unity vectors, colours, transforms and arrays: component replacement and
 * projection to the ground plane, grid snapping, child lookup and picking the best-aligned
 * direction. The snapping methods defer to Grid for block size and rounding and share SetPosition
 * to move a transform and, when given, its Rigidbody together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
	public static Vector3 ReplaceY(this Vector3 vector, float y)
	{
		return new Vector3(vector.x, y, vector.z);
	}

	public static Vector2 ReplaceY(this Vector2 vector, float y)
	{
		return new Vector2(vector.x, y);
	}

	public static Vector3 ReplaceZ(this Vector3 vector, float z)
	{
		return new Vector3(vector.x, vector.y, z);
	}

	public static Color ReplaceA(this Color color, float a)
	{
		return new Color(color.r, color.g, color.b, a);
	}

	public static Vector2 XZ(this Vector3 vector)
	{
		return new Vector2(vector.x, vector.z);
	}

	public static Vector2 XY(this Vector3 vector)
	{
		return new Vector2(vector.x, vector.y);
	}

	public static Vector3 XZFlatten(this Vector3 vector)
	{
		return new Vector3(vector.x, 0f, vector.z);
	}

	// squared distance between two positions on the ground plane
	public static float XZSquareMagnitude(this Vector3 from, Vector3 to)
	{
		float x = to.x - from.x;
		float z = to.z - from.z;
		return x * x + z * z;
	}

	// distance between two positions on the ground plane
	public static float XZMagnitude(this Vector3 from, Vector3 to)
	{
		return Mathf.Sqrt(from.XZSquareMagnitude(to));
	}

	public static float GetVolume(this Vector3 size)
	{
		return size.x * size.y * size.z;
	}

	// snaps rotation to quarter turns and position to the grid; objects spanning an even number of blocks (localScale) are put between blocks
	public static void Snap(this Transform transform)
	{
		Vector3 angles = transform.eulerAngles;
		// Each Euler angle is rounded to the nearest multiple of 90, e.g. 100 becomes 90.
		transform.rotation = Quaternion.Euler(SnapAngle(angles.x), SnapAngle(angles.y), SnapAngle(angles.z));

		// Turning the scale by the rotation gives the extent along world axes; a scale (2, 1, 1)
		// turned a quarter turn about y gives (1, 1, -2), so the z extent is 2, and Abs drops the
		// sign.
		Vector3 size = transform.rotation * transform.localScale;
		Vector3 position = transform.position;
		transform.position = new Vector3(
			SnapCoordinate(position.x, Mathf.Abs(size.x), Grid.blockSize.x),
			position.y,
			SnapCoordinate(position.z, Mathf.Abs(size.z), Grid.blockSize.z));
	}

	public static void SnapWholePosition(this Transform transform)
	{
		SnapWholePosition(transform, null);
	}

	public static void SnapWholePosition(this Transform transform, Rigidbody rigidbody)
	{
		SetPosition(transform, rigidbody, Grid.GetNearestWholeGridPosition(transform.position));
	}

	// snaps to the grid, rounding towards direction
	public static void SnapWholePosition(this Transform transform, Vector3 direction, Rigidbody rigidbody)
	{
		SetPosition(transform, rigidbody, Grid.GetNearestWholeGridPosition(transform.position, direction));
	}

	public static Transform GetTopLevelTransform(this Component component)
	{
		return component.transform.root;
	}

	public static T GetComponentInChild<T>(this Transform transform, string path) where T : Component
	{
		Transform child = transform.Find(path);
		// Null when no transform is found at path.
		return child != null ? child.GetComponent<T>() : null;
	}

	// the direct child with the given name
	public static Transform GetChild(this Transform transform, string name)
	{
		// Enumerating a Transform visits only its direct children.
		foreach (Transform child in transform)
		{
			if (child.name == name)
				return child;
		}
		return null;
	}

	// the first descendant with the given name, searched depth first
	public static Transform FindChildByName(this Transform transform, string name)
	{
		foreach (Transform child in transform)
		{
			if (child.name == name)
				return child;

			// Searches the whole subtree of a child before moving on to its next sibling.
			Transform found = child.FindChildByName(name);
			if (found != null)
				return found;
		}
		return null;
	}

	// the direction a quarter turn clockwise seen from above
	public static Vector3 Right(this Vector3 direction)
	{
		// For (x, y, z) the result is (z, 0, -x), so the height part is dropped.
		return Vector3.Cross(Vector3.up, direction);
	}

	public static int IndexOf<T>(this T[] array, T item)
	{
		return Array.IndexOf(array, item);
	}

	public static bool Contains<T>(this T[] array, T item)
	{
		// Array.IndexOf compares with Equals.
		return Array.IndexOf(array, item) >= 0;
	}

	// the direction of directions that points most along vector
	public static Vector3 ToClosestDirection(this Vector3 vector, IEnumerable<Vector3> directions)
	{
		// An empty sequence returns Vector3.zero; on equal dot products the first direction is
		// kept.
		Vector3 closest = Vector3.zero;
		float highestDot = float.NegativeInfinity;
		foreach (Vector3 direction in directions)
		{
			float dot = Vector3.Dot(vector, direction);
			if (dot > highestDot)
			{
				highestDot = dot;
				closest = direction;
			}
		}
		return closest;
	}

	private static void SetPosition(Transform transform, Rigidbody rigidbody, Vector3 position)
	{
		transform.position = position;
		// The Rigidbody is moved too so its physics position matches the transform.
		if (rigidbody != null)
			rigidbody.position = position;
	}

	private static float SnapAngle(float angle)
	{
		return Mathf.Round(angle / 90f) * 90f;
	}

	private static float SnapCoordinate(float value, float size, float blockSize)
	{
		// Sizes under half a block count as one block. With block size 1: size 1 is odd and 3.3
		// rounds to 3; size 2 is even and 3.3 gives floor 3 plus 0.5, so 3.5, between blocks.
		int blocks = Mathf.Max(1, Mathf.RoundToInt(size / blockSize));
		if (blocks % 2 == 1)
			return Mathf.Round(value / blockSize) * blockSize;
		return (Mathf.Floor(value / blockSize) + 0.5f) * blockSize;
	}
}
