using System;
using UnityEngine;

public class JumpInformation
{
	public JumpInformation(Vector3 startPosition, Vector3 endPosition)
	{
		TrampolineStartPosition = startPosition;
		TrampolineEndPosition = endPosition;
		JumpDirection = Grid.GetNearestGridDirection(endPosition - startPosition);
		LerpJump = startPosition;
	}

	public Vector3 TrampolineStartPosition { get; private set; }
	public Vector3 TrampolineEndPosition { get; private set; }
	public Vector3 JumpDirection { get; private set; }

	// the position along the ground line of the jump, the height is added by JumpMethodDelegate
	public Vector3 LerpJump { get; set; }

	public float MaximumAddedJumpSpeed { get; set; }

	// height above the ground line for the part of the jump done (0 to 1)
	public Func<float, float> JumpMethodDelegate { get; set; }
}
