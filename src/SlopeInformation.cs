/*
 * Plain data for one slope: owner instance id, start and end of its line, and the tilt rotation.
 */
using UnityEngine;

public class SlopeInformation
{
	public int ID { get; set; }
	public Vector3 StartPosition { get; set; }
	public Vector3 EndPosition { get; set; }
	public Quaternion Rotation { get; set; }
}
