/*
 * Drives the in-game HUD every frame: the default layout is shown only during Playing and
 * ShortPause, the world-space fast-forward handle follows the on-screen button, and the intro is
 * advanced into the tutorial or preplay. Fast-forward is on only while the game is unpaused, the
 * HUD is enabled, and the button is held or the controller asks for it. That one decision sets
 * both the button image and TimeManager.FastForward. UI pointer and pause events only set flags,
 * which Update and PlayerLock read later.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDController : Script
{
	public ImageSwapper defaultFastForwardImageSwapper;

	public GameObject fireTVFastForward;

	private GameObject defaultFastForwardImageSwapperGameObject;

	private bool hudEnabled;

	private bool fastForwardPointerDown;

	private GameObject layout;

	private Transform fastForwardHandle;

	private Vector3[] fastForwardWorldCorners;

	private RectTransform fastforwardRectTransform;

	private Transform mainCameraTransform;

	private Vector3 fastforwardTutorialOffset;

	private Tutorial fastForwardTutorial;

	private float fastforwardTutorialStartTime;

	private AutomaticCameraIntroMove automaticCameraIntroMove;

	private bool isPauseButtonDown;

	private void Start()
	{
		this.layout = this.GetLayout();
		RectTransform rt = this.layout.GetComponent<RectTransform>();
		// Pulls the minimum anchor toward (1,1) by the HUD scale, so scale 0.8 maps (0,0) to
		// (0.2,0.2); with the scale of 1 returned here the anchor is unchanged.
		rt.anchorMin = GetHudScale() * (rt.anchorMin - Vector2.one) + Vector2.one;
		this.automaticCameraIntroMove = Camera.main.GetComponent<AutomaticCameraIntroMove>();
		this.fastForwardHandle = Camera.main.transform.FindChild("FastForward");
		// The tutorial fields are set only when the camera has a FastForward child, and
		// MoveFastForwardHandle checks the same handle before using them.
		if (this.fastForwardHandle != null)
		{
			this.fastForwardWorldCorners = new Vector3[4];
			this.fastforwardRectTransform = this.defaultFastForwardImageSwapper.transform.parent.GetComponent<RectTransform>();
			this.fastforwardTutorialOffset = new Vector3(-4.2f, -3.5f, 20f);
			this.mainCameraTransform = Camera.main.transform;
			GameObject tutorialParent = GameObject.Find("Tutorial_FastForward");
			if (tutorialParent != null)
			{
				this.fastForwardTutorial = tutorialParent.GetComponent<Tutorial>();
			}
		}
		this.defaultFastForwardImageSwapperGameObject = this.defaultFastForwardImageSwapper.gameObject;
	}

	private static float GetHudScale()
	{
		return 1f;
	}

	private GameObject GetLayout()
	{
		Transform tr = this.GetComponent<Transform>();
		Transform layout = tr.FindChild("Default Layout");
		return layout.gameObject;
	}

	public bool Enabled
	{
		get
		{
			return this.hudEnabled;
		}
		set
		{
			if (this.hudEnabled != value)
			{
				this.hudEnabled = value;
				// Only a real change toggles the layout, so Update can assign this every frame.
				this.layout.SetActive(this.Enabled);
			}
		}
	}

	public void FastForwardPointerDown()
	{
		this.fastForwardPointerDown = true;
	}

	public void FastForwardPointerUp()
	{
		this.fastForwardPointerDown = false;
	}

	private void UpdateFastForward()
	{
		// Pause or a disabled HUD overrides the button and the controller input.
		bool fastForward = !TimeManager.IsPaused && this.Enabled && (this.fastForwardPointerDown || ControllerHandler.GetFastForward());
		this.SetFastForwardGUI(fastForward);
		TimeManager.FastForward = fastForward;
	}

	private void SetFastForwardGUI(bool fastForward)
	{
			bool highlighted = fastForward;
			// While the tutorial is active and fast-forward is off, the button blinks instead of
			// staying dim.
			if (!fastForward && this.fastForwardTutorial != null && this.fastForwardTutorial.isActive)
			{
				highlighted = this.FlashFastForwardButton();
			}
			
			if (GlobalVariables.isAndroidTV || GlobalVariables.IsAppleTV)
			{
				this.defaultFastForwardImageSwapperGameObject.SetActive(highlighted);
			}
	
			this.defaultFastForwardImageSwapper.SetImage(highlighted ? 1 : 0);
	}


	/// <summary>
	/// Returns true for the first second of each two-second cycle since the tutorial start: 0.4 s
	/// or 2.7 s after the start gives true, and 1.5 s gives false.
	/// </summary>
	private bool FlashFastForwardButton()
	{
		if ((Time.time - this.fastforwardTutorialStartTime) % 2f < 1f)
		{
			return true;
		}
		return false;
	}

	public bool PlayerLock()
	{
		return TimeManager.FastForward || this.isPauseButtonDown;
	}

	private void Update()
	{
		Cursor.visible = ControllerHandler.Instance.ControlMode == ControllerHandler.ControlType.Mouse;
		this.SkipIntroMove();
		switch (WorldState.CurrentState)
		{
		case WorldState.State.ShortPause:
		case WorldState.State.Playing:
			this.Enabled = true;
			break;
		default:
			this.Enabled = false;
			break;
		}
		this.UpdateFastForward();

		this.MoveFastForwardHandle();
		
		// The start time is recorded once, on the first frame the tutorial is active, and the
		// blink cycle is measured from it.
		if (this.fastforwardTutorialStartTime == 0f && this.fastForwardTutorial != null && this.fastForwardTutorial.isActive)
		{
			this.fastforwardTutorialStartTime = Time.time;
		}
	}

	private void MoveFastForwardHandle()
	{
		if (this.fastForwardHandle == null)
		{
			return;
		}
		this.fastforwardRectTransform.GetWorldCorners(this.fastForwardWorldCorners);
		Vector3 cornerPos = this.fastForwardWorldCorners[0];
		// The button's first world corner (bottom-left) goes through ScreenToWorldPoint, and the
		// fixed offset is rotated with the camera so the handle keeps the same place relative to
		// the view.
		this.fastForwardHandle.position = Camera.main.ScreenToWorldPoint(cornerPos) + this.mainCameraTransform.rotation * this.fastforwardTutorialOffset;
	}

	private void SkipIntroMove()
	{
		if (WorldState.CurrentState != WorldState.State.Intro)
		{
			return;
		}

		// Skip input, the credits scene or a finished camera intro move ends the intro, leading to
		// the intro tutorial if one exists and otherwise to preplay.
		if (Input.GetButtonDown("Skip") || SceneManager.Instance.IsCredits || this.automaticCameraIntroMove.Done)
		{
			if (TutorialManager.Instance != null && TutorialManager.Instance.introTutorial != null)
			{
				WorldState.SetState(WorldState.State.EarlyTutorial);
				TutorialManager.Instance.StartIntroTutorial();
			}
			else
			{
				TutorialManager.StartPreplay();
			}
		}
	}

	public void PauseButtonDownEvent()
	{
		this.isPauseButtonDown = true;
	}

	public void PauseButtonUpEvent()
	{
		this.isPauseButtonDown = false;
	}
}
