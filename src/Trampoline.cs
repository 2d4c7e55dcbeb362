using UnityEngine;

public class Trampoline : Script
{
	public int range = 2;
	public float jumpHeight = 2f;
	public float maximumAddedSpeed = 1f;

	// the block of the trampoline
	public Vector3 StartPosition
	{
		get { return Grid.GetNearestWholeGridPosition(Transform.position); }
	}

	// the block where the jump lands
	public Vector3 EndPosition
	{
		get { return StartPosition + JumpDirection * (range * Grid.blockSize.x); }
	}

	private Vector3 JumpDirection
	{
		get { return Grid.GetNearestGridDirection(Transform.forward); }
	}

	public JumpInformation GetJumpInformation(float height)
	{
		Vector3 startPosition = StartPosition;
		float y = Grid.GetHeight(startPosition) + height;

		return new JumpInformation(startPosition.ReplaceY(y), EndPosition.ReplaceY(y))
		{
			MaximumAddedJumpSpeed = maximumAddedSpeed,
			JumpMethodDelegate = JumpHeight
		};
	}

	// parabola through 0 at the start and the end, jumpHeight at the middle
	private float JumpHeight(float t)
	{
		t = Mathf.Clamp01(t);
		return 4f * jumpHeight * t * (1f - t);
	}
}
