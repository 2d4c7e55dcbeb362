using UnityEngine;

// one stop of a cutscene's camera, with its own camera: how long the way to the next part takes, what it fades on
// the way and along which curve
[RequireComponent(typeof(Camera))]
public class ScenePart : Script
{
	public float timeToNext;
	public FadeType[] types;
	public Interpolation interpolationToNext;
}
