/*
 * Zooms the camera's orthographic size from the mouse wheel, the controller triggers or right
 * stick, or a two-finger pinch, and only during pause, play and game over. While input lasts,
 * sizes are clamped to minZoom..maxZoom. Once input stops, a size outside
 * elasticZoomMin..elasticZoomMax snaps back to the nearer bound over snapDuration seconds of real
 * time. Pinch gestures large enough to count are logged as events.
 */
using UnityEngine;

public class CameraZoomPinch : Script
{
	public float maxZoom = 12;
	public float minZoom = 0.2f;
	public float elasticZoomMax = 9f;
	public float elasticZoomMin = 2;
	public float snapDuration = 0.5f;
	public Interpolation snapInterpolation;
	private float previousOrthographicSize;
	private float previousDistance;
	private bool isZooming = false;
	private bool interpolating = false;
	private float startInterpolate;
	private float interpolateOrigin;
	private float interpolateTarget;
	private bool pinching;
	private float pinchInitiateTime;
	private float pinchInitiateZoom;
	private float mWheelInput;
	private float controllerInput;
	private InputType inputType = InputType.Wheel;

	public bool IsZooming
	{
		get { return isZooming; }
		set { isZooming = value; }
	}

	private void Start()
	{
		pinching = false;
	}

	private void Update()
	{
		switch (WorldState.CurrentState)
		{
			case WorldState.State.ShortPause:
			case WorldState.State.Playing:
			case WorldState.State.GameOver:
				HandleZoom();
				break;
		}
		// This runs in every state, so a snap started during play still finishes after the state
		// changes.
		HandleInterpolation();
	}

	private void HandleInterpolation()
	{
		if (interpolating)
		{
			var t = Mathf.Clamp01((Time.realtimeSinceStartup - startInterpolate) / snapDuration);
			OrtographicSize.SetValue(Interpolate.Get(interpolateOrigin, interpolateTarget, t, snapInterpolation));
			if (t >= 1)
			{
				interpolating = false;
			}
		}
	}

	private void HandleZoom()
	{
		mWheelInput = Input.GetAxis("Mouse ScrollWheel");
		controllerInput = ControllerHandler.GetRightTriggerAxis();

		if (controllerInput == 0)
		{
			// The left trigger is negated so it zooms the opposite way to the right trigger; the
			// stick is read only when both triggers are at rest.
			controllerInput = -ControllerHandler.GetLeftTriggerAxis();
		}

		if (controllerInput == 0)
		{
			controllerInput = -ControllerHandler.Instance.RightJoyVertical;
		}

		if (Input.touchCount >= 2 || mWheelInput != 0f || controllerInput != 0)
		{
			if (mWheelInput != 0)
			{
				inputType = InputType.Wheel;
			}
			else if (controllerInput != 0)
			{
				inputType = InputType.Controller;
			}
			else
			{
				inputType = InputType.Touch;
			}

			previousOrthographicSize = OrtographicSize.GetValue();
			if (!pinching)
			{
				pinching = true;
				pinchInitiateTime = Time.realtimeSinceStartup;
				pinchInitiateZoom = OrtographicSize.GetValue();
			}
			// New input cancels any running snap so the snap does not fight the user.
			interpolating = false;
			if (!IsZooming)
			{
				IsZooming = true;
				if (inputType == InputType.Touch)
				{
					// Finger distance is captured only at gesture start, so the pinch ratio below
					// is relative to the whole gesture.
					previousDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
				}
			}
			Zoom(inputType);
		}
		else
		{
			LogIfPinch();
			pinching = false;
			if (!interpolating)
			{
				if (OrtographicSize.GetValue() > elasticZoomMax)
				{
					if(inputType == InputType.Wheel)
					{
						// For the wheel, the snap waits until 0.4 s after the gesture began. For
						// touch and controller input, controllerInput is always 0 in this branch,
						// so the snap starts at once.
						if(Time.realtimeSinceStartup - pinchInitiateTime > 0.4f)
							SetInterpolate(elasticZoomMax);
					}
					else if(inputType == InputType.Touch || controllerInput == 0)
					{
						SetInterpolate(elasticZoomMax);
					}

				}
				else if (OrtographicSize.GetValue() < elasticZoomMin)
				{
					if(inputType == InputType.Wheel)
					{
						if(Time.realtimeSinceStartup - pinchInitiateTime > 0.4f)
							SetInterpolate(elasticZoomMin);
					}
					else if(inputType == InputType.Touch || controllerInput == 0)
					{
						SetInterpolate(elasticZoomMin);
					}
				}
			}
			IsZooming = false;
		}
	}

	private bool IsPinch(float ortographicSize)
	{
		// Elapsed seconds times size change must reach 0.1: 0.5 s with a change of 0.2 qualifies,
		// while 0.2 s with a change of 0.2 does not.
		return (Time.realtimeSinceStartup - pinchInitiateTime) * Mathf.Abs(ortographicSize - pinchInitiateZoom) >= 0.1f;
	}

	private void LogIfPinch()
	{
		if (pinching && IsPinch(OrtographicSize.GetValue()))
		{
			if (TimeManager.IsPaused)
			{
				Flurry.LogPausePinchLevelEvent();
			}
			else
			{
				Flurry.LogLevelPinchEvent();
			}
		}
	}

	private void SetInterpolate(float target)
	{
		interpolateTarget = target;
		interpolateOrigin = OrtographicSize.GetValue();
		startInterpolate = Time.realtimeSinceStartup;
		interpolating = true;
	}

	private void Zoom(InputType inputType)
	{
		var size = float.PositiveInfinity;
		if(inputType == InputType.Wheel)
		{
			// A wheel step of 0.1 from size 5 gives 4.8. Scrolling up shrinks the size, which
			// zooms in.
			size = Mathf.Clamp(previousOrthographicSize - (mWheelInput * 2f), minZoom, maxZoom);
		}
		else if(inputType == InputType.Controller)
		{
			size = Mathf.Clamp(previousOrthographicSize - (controllerInput * 0.2f), minZoom, maxZoom);
		}
		else
		{
			var distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
			// Fingers spreading from 200 to 400 pixels at a start size of 5 give a size of 2.5.
			size = Mathf.Clamp(pinchInitiateZoom * (previousDistance / distance), minZoom, maxZoom);
		}

		// PositiveInfinity marks an unset size, and a non-finite result is never applied.
		if (!float.IsInfinity(size) && !float.IsNaN(size))
		{
			if (inputType != InputType.Touch || IsPinch(size))
			{
				OrtographicSize.SetValue(size);
			}
		}
	}

	private enum InputType
	{
		Touch = 0,
		Wheel = 1,
		Controller = 2
	}
}
