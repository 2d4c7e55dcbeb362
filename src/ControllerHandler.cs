/*
 * Tracks which input device the player last used and exposes named Unity input buttons and axes,
 * reached through a lazily found or created instance that survives scene loads. Each frame, Update
 * chooses the control mode in a fixed priority: mouse first, then the pause, back or interact
 * buttons or the right stick, then any key or the left stick. The static getters read Unity input
 * directly, so they work without the instance.
 */
using UnityEngine;

public class ControllerHandler : MonoBehaviour
{
	public enum ControlType
	{
		Mouse,
		Keyboard,
		Controller,
		Touch,
		Gyro
	}

	/// <summary>
	/// Input below this size counts as resting, for both the left stick length and the right
	/// vertical axis.
	/// </summary>
	private const float DEAD_ZONE = 0.2f;

	private static ControllerHandler instance;

	private Vector3 lastMousePosition;

	public static bool useVirtualJoystick { get; set; }

	public static ControllerHandler Instance
	{
		get
		{
			EnsureExistence();
			return instance;
		}
	}

	private static void EnsureExistence()
	{
		if (instance != null) return;
		// An existing component in the scene is reused before a new GameObject is made, so a
		// handler placed in a scene is not duplicated.
		ControllerHandler handler = FindObjectOfType<ControllerHandler>();
		if (handler == null)
		{
			GameObject go = new GameObject("ControllerHandler", typeof(ControllerHandler));
			handler = go.GetComponent<ControllerHandler>();
		}
		instance = handler;
		// Keeps the handler across scene loads so the chosen control mode carries over.
		DontDestroyOnLoad(handler);
	}

	public ControlType ControlMode { get; private set; }

	public bool ControllerEnabled
	{
		// Keyboard and controller both report true here.
		get { return ControlMode == ControlType.Controller || ControlMode == ControlType.Keyboard; }
	}

	public bool Pause { get { return GetPause(); } }
	public bool Back { get { return GetBack(); } }
	public bool Interact { get { return GetInteract(); } }
	public float JoyHorizontal { get { return Input.GetAxis("Horizontal"); } }
	public float JoyVertical { get { return Input.GetAxis("Vertical"); } }
	public float RightJoyVertical { get { return Input.GetAxis("Right Vertical"); } }
	public Vector3 Movement { get { return new Vector3(JoyHorizontal, 0, JoyVertical); } }

	public static bool GetPause()
	{
		return Input.GetButtonDown("Pause");
	}

	public static bool GetBack()
	{
		return Input.GetButtonDown("Back");
	}

	public static bool GetInteract()
	{
		return Input.GetButtonDown("Interact");
	}

	public static bool GetFastForward()
	{
		return Input.GetButton("Fast Forward");
	}

	public static float GetRightTriggerAxis()
	{
		return Input.GetAxis("Right Trigger");
	}

	public static float GetLeftTriggerAxis()
	{
		return Input.GetAxis("Left Trigger");
	}

	public bool MovedLeftStick()
	{
		// The length combines both axes: (0.15, 0, 0.15) has length about 0.21, so it counts as
		// moved although each axis alone is under 0.2.
		return Movement.magnitude > DEAD_ZONE;
	}

	public bool ActiveDeviceIsAppleTVRemote()
	{
		return false;
	}

	private void Update()
	{
		// Mouse is tested first, so a mouse move in the same frame as a button press picks Mouse.
		if (Input.GetMouseButtonDown(0) || Input.mousePosition != lastMousePosition)
		{
			ControlMode = ControlType.Mouse;
		}
		else if (Input.GetButtonDown("Pause") || Input.GetButtonDown("Back") || Input.GetButtonDown("Interact")
			|| Mathf.Abs(RightJoyVertical) > DEAD_ZONE)
		{
			ControlMode = ControlType.Controller;
		}
		else if (Input.anyKeyDown || MovedLeftStick())
		{
			// When nothing matches, the previous mode is kept.
			ControlMode = ControlType.Keyboard;
		}
		// Stored after the checks so the next frame compares against this frame's position.
		lastMousePosition = Input.mousePosition;
	}
}
