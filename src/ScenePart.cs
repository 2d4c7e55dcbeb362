/*
 * Camera shot data: seconds until the next part, its fade types and interpolation.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScenePart : Script
{
	public float timeToNext;
	public FadeType[] types;
	public Interpolation interpolationToNext;
}
