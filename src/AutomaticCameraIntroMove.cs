/*
 * Moves the camera along a chain of path nodes after it has zoomed in. Start places the camera on
 * the first node and aims at the node that follows. Each Update first lowers the orthographic size
 * to targetZoom, then eases the camera between the current pair of nodes on a sigmoid curve,
 * moving on one link at a time. The static showRoundTrip flag is cleared once any instance
 * finishes. After that, every instance skips the move and only snaps the zoom.
 */
using UnityEngine;

/// <summary>
/// 	This takes a camera path and moves the camera along that path
/// </summary>
public class AutomaticCameraIntroMove : Script
{
	public const float E = 2.71828182845904523536f;
	public CameraPathNode node;
	public float movementSpeed = 0.4f;
	public float zoomSpeed = 0.4f;
	public float targetZoom = 3.682635f;
	private Vector3 startPosition;
	private float i;
	private Vector3 endPosition;
	private bool done;
	public static bool showRoundTrip = true;

	internal bool Done
	{
		get { return done; }
		set
		{
			// showRoundTrip is static, so finishing here makes the intro skip in every instance,
			// including later ones.
			if (value) { showRoundTrip = false; }
			done = value;
		}
	}

	// Use this for initialization
	private void Start()
	{
		if (node != null)
		{
			Transform.position = node.Transform.position;
			startPosition = node.Transform.position;
			// A path of one node is done at once, and both endpoints are that node.
			Done = node.nextNode == null;
			if (!Done)
			{
				node = node.nextNode;
				endPosition = node.Transform.position;
			}
			else
			{
				endPosition = startPosition;
			}
		}
		i = 0.0f;
	}

	// Update is called once per frame
	private void Update()
	{
		if (Done || WorldState.CurrentState == WorldState.State.FadeIn)
		{
			return;
		}
		// Leaving Playing or Intro, or having no node, cancels the move but still snaps the zoom
		// to targetZoom.
		if (!showRoundTrip || ((WorldState.CurrentState != WorldState.State.Playing
				&& WorldState.CurrentState != WorldState.State.Intro) || node == null))
		{
			OrtographicSize.SetValue(targetZoom);
			Done = true;
			return;
		}
		if (!ZoomIn()) { return; }
		if (MoveCamera(startPosition, endPosition))
		{
			if (node.nextNode == null)
			{
				Done = true;
				return;
			}
			else
			{
				node = node.nextNode;
				startPosition = endPosition;
				endPosition = node.Transform.position;
				i = 0.0f;
			}
		}
	}

	private bool MoveCamera(Vector3 startPosition, Vector3 endPosition)
	{
		// i grows by speed over segment length, so each segment lasts length/speed seconds: a
		// length of 2 at 0.4 takes 5 seconds.
		i += movementSpeed / Vector3.Distance(startPosition, endPosition) * Time.deltaTime;
		var intermediate = SigmoidLerp(0.0f, 1.0f, i);
		Transform.position = Vector3.Lerp(startPosition, endPosition, intermediate);
		return (i >= 1.0f);
	}

	private bool ZoomIn()
	{
		// The last step can go below targetZoom, and that value is kept.
		if (OrtographicSize.GetValue() <= targetZoom) { return true; }
		OrtographicSize.SetValue(OrtographicSize.GetValue() - (zoomSpeed * Time.deltaTime));
		return false;
	}

	public static float SigmoidLerp(float from, float to, float t)
	{
		if (t <= 0.0f)
		{
			return from;
		}
		if (t >= 1.0f)
		{
			return to;
		}

		// t is mapped onto -6..6 before the sigmoid, so t=0.5 gives 0.5. The ends are about 0.0025
		// and 0.9975, and the clamps above pin them to from and to.
		return Mathf.Lerp(from, to, Sigmoid(Mathf.Lerp(-6f, 6f, t)));
	}

	public static float Sigmoid(float t)
	{
		return 1f / (1f + Mathf.Pow(E, -t));
	}
}
