/*
 * Plain holder for a glove's grid direction and start position.
 */
using UnityEngine;

public class GloveInformation
{
	public GloveInformation()
	{

	}

	public Vector3 Direction { get; set; }

	public Vector3 StartPosition { get; set; }

}
