/*
 * Moves an orthographic camera according to the world state. It flies to the sleepwalker before
 * play, follows the player during play, follows the sleepwalker when losing or winning, and zooms
 * onto a bed head object on fade-out. While following the player, the camera cannot rise unless
 * one of several Y+ unlock flags is set. Any jump longer than interpolationTriggerDistance becomes
 * a timed interpolation. Follow and interpolation timing use real time, so the camera keeps moving
 * when game time is scaled.
 */
using UnityEngine;

public class CameraScript : Script
{
	public Interpolation interpolation;
	public Vector3 positionOffset = new Vector3(-6, 5, -6);
	public float zoomSpeed = 6f;
	public float outroTargetZoom = 3f;
	public float outroHeadZoomSpeed = 6f;
	public float outroHeadTargetZoom = .01f;
	public float cameraSpeed = 35;
	public float cameraYSpeed = 10f;
	public float interpolationSpeed = 15f;
	public float interpolationTriggerDistance = 5f;
	private float initialSize = 4.7f;
	private bool startLocked;
	private Transform player;
	private Transform sleepWalker;
	private bool interpolate;
	private Vector3 interpolateStart;
	private float interpolateStartTime;
	private float interpolateDuration;
	private float deathTimeEnd;
	private Transform fallOnBedHeadTrans;
	private float lastRealTime;
	private float realDeltaTime;
	private Vector3 yLockedTarget;


	public bool YPlusUnlocked
	{
		// Before the start lock engages, the camera may move up freely; after that, one of the
		// three unlock flags is needed.
		get { return YPlusPortalUnlocked || YPlusSlopeUnlocked || YPlusTargetUnlocked || !startLocked; }
	}

	public bool YPlusPortalUnlocked { get; set; }
	public bool YPlusSlopeUnlocked { get; set; }
	private bool YPlusTargetUnlocked { get; set; }
	public bool DoneZooming { get; set; }
	
	public Vector3 YLockedTarget
	{
		get { return yLockedTarget; }
		set { yLockedTarget = value; }
	}

	// called first
	private void Awake()
	{
		interpolate = false;
		// unlock the Y+ position lock when you've reached a portal:
		YPlusPortalUnlocked = false; // look at the start of the movement phase :)
															// unlock the Y+ position lock when you've just stepped over a drop-off, say:
		YPlusSlopeUnlocked = false; // look at the start of the movement phase :)
		sleepWalker = GameObject.FindGameObjectWithTag("Sleepwalker").transform;
		player = GameObject.FindGameObjectWithTag("Player").transform;
		fallOnBedHeadTrans = GameObject.Find("FallOnBedHead").transform;
		DoneZooming = false;
		// An event mask of zero stops this camera from sending mouse events to any layer.
		GetComponent<UnityEngine.Camera>().eventMask = 0;
		lastRealTime = Time.realtimeSinceStartup;
	}


	private void Update()
	{
		HandleMovement();
		HandleStartLock();
		// This delta is measured after movement, so HandleMovement uses the previous frame's real
		// delta.
		realDeltaTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
	}

	private void HandleStartLock()
	{
		if (startLocked) { return; }
		if (WorldState.CurrentState == WorldState.State.ShortPause || WorldState.CurrentState == WorldState.State.Playing)
		{
			// This is set once and never cleared here, so from the first pause or play frame on,
			// upward movement needs an explicit unlock.
			startLocked = true;
		}
	}

	private void HandleMovement()
	{
		switch (WorldState.CurrentState)
		{
			case WorldState.State.FadeIn:
			case WorldState.State.Intro:
				YPlusTargetUnlocked = true;
				break;
			case WorldState.State.EarlyTutorial:
			case WorldState.State.PrePlay:
				if (SceneManager.Instance.IsLevelOne)
				{
					// Level one skips the fly-in and reports the zoom as done at once.
					DoneZooming = true;
				}
				else
				{
					MoveCameraToSleepwalker();
				}
				break;
			case WorldState.State.ShortPause:
			case WorldState.State.Playing:
				MoveCameraWithPlayer();
				break;
			case WorldState.State.Losing:
				MoveCameraWithSleepwalker();
				// This is pushed forward on every Losing frame, so in GameOver the camera waits
				// two seconds after losing ended before it follows the player again.
				deathTimeEnd = Time.time + 2;
				break;
			case WorldState.State.Outro:
			case WorldState.State.YouWin:
				MoveCameraWithSleepwalker();
				ZoomToOutro();
				break;
			case WorldState.State.GameOver:
				if (Time.time > deathTimeEnd)
				{
					MoveCameraWithPlayer();
				}
				break;
			case WorldState.State.FadeOut:
				ZoomInFadeOut();
				break;
		}
	}

	private void MoveCameraToSleepwalker()
	{
		Vector3 target = sleepWalker.position + positionOffset;
		// Interpolate returns false once no fly-in is running, which marks the zoom as done.
		DoneZooming = !this.Interpolate(target);
	}
	private void MoveCameraWithPlayer()
	{
		Vector3 newTarget = player.position + positionOffset;
		// The Y-locked target keeps the lower of the current and wanted heights, so the camera can
		// drop but not climb.
		yLockedTarget = Extensions.ReplaceY(newTarget, Mathf.Min(Transform.position.y, newTarget.y));
		if (!this.Interpolate(YPlusUnlocked ? newTarget : yLockedTarget))
		{
			Vector3 yLockedLerp = Vector3.MoveTowards(Transform.position, yLockedTarget, cameraSpeed * realDeltaTime);
			if (YPlusUnlocked)
			{
				// With Y+ unlocked, the height moves toward the real target at the slower
				// cameraYSpeed, while X and Z move at cameraSpeed.
				yLockedLerp.y = Mathf.MoveTowards(
						yLockedLerp.y,
						newTarget.y,
						cameraYSpeed * realDeltaTime);
			}
			if (YPlusPortalUnlocked)
			{
				// The position is compared before the new one is assigned below, so the flag
				// clears one frame after the camera reaches the player's height.
				if (Transform.position.y == newTarget.y)
				{
					YPlusPortalUnlocked = false;
				}
			}
			if (YPlusTargetUnlocked)
			{
				if (Transform.position.y == newTarget.y)
				{
					YPlusTargetUnlocked = false;
				}
			}
			Transform.position = yLockedLerp;
		}
	}

	private void ZoomToOutro()
	{
		OrtographicSize.SetValue(Mathf.MoveTowards(
			OrtographicSize.GetValue(), outroTargetZoom, zoomSpeed * Time.deltaTime));
	}

	private void ZoomToInitial()
	{
		OrtographicSize.SetValue(Mathf.MoveTowards(
			OrtographicSize.GetValue(), initialSize, zoomSpeed * Time.deltaTime));
	}

	private bool Interpolate(Vector3 target)
	{
		if (!interpolate)
		{
			var diff = target - Transform.position;
			if (diff.sqrMagnitude > interpolationTriggerDistance * interpolationTriggerDistance)
			{
				// Duration is distance over speed: a 10-unit jump at speed 15 takes about 0.67 s.
				// Epsilon keeps the duration nonzero.
				interpolateDuration = Mathf.Max(diff.magnitude, Mathf.Epsilon) / interpolationSpeed;
				interpolateStart = Transform.position;
				interpolateStartTime = Time.realtimeSinceStartup;
				interpolate = true;
			}
		}
		if (interpolate)
		{
			// The target passed in each frame is used, so a moving target is still tracked while
			// the interpolation runs.
			var t = Mathf.Clamp01((Time.realtimeSinceStartup - interpolateStartTime) / interpolateDuration);
			Transform.position = global::Interpolate.Get(interpolateStart, target, t, interpolation);
			if (t >= 1f)
			{
				interpolate = false;
			}
			return true;
		}
		return false;
	}


	private void MoveCameraWithSleepwalker()
	{
		float height;
		if (WorldState.CurrentState == WorldState.State.Outro || WorldState.CurrentState == WorldState.State.YouWin)
		{
			// During outro and win, the target is lifted one unit along the sleepwalker's up axis.
			height = 1;
		}
		else
		{
			height = 0;
		}

		Transform.position = Vector3.MoveTowards(
			Transform.position,
			sleepWalker.position + sleepWalker.up * height + positionOffset,
			cameraSpeed * Time.deltaTime);
		YPlusTargetUnlocked = true;
	}


	public void PortalUnlock()
	{
		YPlusPortalUnlocked = true;
	}

	private void ZoomInFadeOut()
	{
		Vector3 newTarget = fallOnBedHeadTrans.position;
		Transform.position = Vector3.Slerp(Transform.position, newTarget + positionOffset, cameraSpeed * Time.deltaTime);
		OrtographicSize.SetValue(Mathf.MoveTowards(
			OrtographicSize.GetValue(), outroHeadTargetZoom, outroHeadZoomSpeed * Time.deltaTime));
	}
}
