using UnityEngine;

// one slope as an entity of a given height crosses it: from its foot to its top, and how it tilts the entity
public class SlopeInformation
{
	public int ID { get; set; }
	public Vector3 StartPosition { get; set; }
	public Vector3 EndPosition { get; set; }
	public Quaternion Rotation { get; set; }
}
