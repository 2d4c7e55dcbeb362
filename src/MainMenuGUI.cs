/*
 * Runs the main menu around an animated eye. FadeIn opens the eye, restarts the model animations,
 * and schedules the buttons and models to appear one second later. Each button event, when the
 * buttons are available, closes the eye, hides the models and stores one deferred action that
 * Update runs 0.5 s later, such as opening world selection or options, loading another scene, or
 * quitting. The pending times hold positive infinity while nothing is scheduled.
 */
using UnityEngine;

public class MainMenuGUI : Script
{
	public MainMenuButtons mainMenuButtons;

	public OptionsMenu optionsMenu;

	private GameObject eyeSphereObject;

	private EyeFollowCurser eyeFollow;

	private GameObject mainMenuEyeObject;

	private Animation eyeAnimation;

	private GameObject models;

	private bool showControllerSchemeMenu;

	public const string SHOW_CONTROLLER_SCHEME_KEY = "ShowControllerSchemeMenu";

	private const float MENU_DELAY = 0.5f;

	private float fadeInButtonsTime;

	public AudioClip openEyeSound;

	public AudioClip closeEyeSound;

	public AudioSource eyeAudioSource;

	private float actionTime;

	private System.Action action;

	private WorldSelectMenu worldSelection;

	private ControlSchemeMenu controlSchemeMenu;

	public AudioClip[] audioClips;

	private AudioSource buttonsSource;

	private int lastClip;

	private bool showModels;

	private float showModelsTime;

	private void Awake()
	{
			worldSelection = GetComponent<WorldSelectMenu>();
			controlSchemeMenu = GetComponent<ControlSchemeMenu>();
			buttonsSource = gameObject.AddComponent<AudioSource>();
			showModels = true;
	}
	private void Start()
	{
		eyeSphereObject = GameObject.Find("EyeSphere");
		eyeFollow = eyeSphereObject.GetComponentInChildren<EyeFollowCurser>();
		if (eyeFollow == null)
		{
			Debug.LogError("EyeFollowCurser was not found");
		}
		mainMenuEyeObject = GameObject.Find("mainmenu_eye");
		models = GameObject.Find("ModelContainer");
		eyeAnimation = mainMenuEyeObject.GetComponent<Animation>();
		fadeInButtonsTime = float.PositiveInfinity;
		actionTime = float.PositiveInfinity;
		FadeIn();
	}

	private void Update()
	{
		Cursor.visible = ControllerHandler.Instance.ControlMode == ControllerHandler.ControlType.Mouse;
		if (Time.time >= fadeInButtonsTime)
		{
			// The buttons start fully transparent, fade in, and are activated in the same frame;
			// clearing the time makes this run once per FadeIn.
			mainMenuButtons.SetAlpha(0f);
			mainMenuButtons.FadeIn();
			mainMenuButtons.gameObject.SetActive(true);
			fadeInButtonsTime = float.PositiveInfinity;
		}
		if (Time.time >= actionTime)
		{
			// The action is cleared after it runs, so each event fires at most once.
			if (this.action != null)
			{
				this.action();
				this.action = null;
			}
			actionTime = float.PositiveInfinity;
		}

		// Escape, or the pause input on Apple TV, goes through ExitEvent, so quitting waits for
		// the eye-close delay and happens only when the buttons are available.
		if (Input.GetKeyDown (KeyCode.Escape) ||  GlobalVariables.IsAppleTV && ControllerHandler.Instance.Pause)
		{
			ExitEvent();
		}
		if (this.showModels && Time.time > this.showModelsTime)
		{
			this.ShowModels();
			this.showModels = false;
		}
	}

	private void StartAnimations()
	{
		Animation[] animations = models.GetComponentsInChildren<Animation>();
		for (int i = 0; i < animations.Length; i++)
		{
			Animation animation = animations[i];
			// Stop followed by Play restarts each model animation from the beginning.
			animation.Stop();
			animation.Play();
		}
	}

	private void HideModels()
	{
		this.SetModelVisibility(false);
	}

	private void ShowModels()
	{
		this.SetModelVisibility(true);
	}

	private void SetModelVisibility(bool show)
	{
		Renderer[] renderers = this.models.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = show;
		}
	}

	private void SetBackgroundSizeAndPosition()
	{
		Vector3 pos = eyeSphereObject.transform.position;
		pos.y = 1.68f;
		eyeSphereObject.transform.position = pos;
		eyeSphereObject.transform.localScale = new Vector3(5.610709f, 5.610709f, 5.610709f);
		pos = mainMenuEyeObject.transform.position;
		pos.y = 1.8f;
		mainMenuEyeObject.transform.position = pos;
		mainMenuEyeObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		mainMenuEyeObject.transform.FindChild("Circle_003").GetComponent<Renderer>().material.mainTextureScale = new Vector2(1f, 0.981f);
	}

	public void ButtonSound()
	{
		if (buttonsSource != null && audioClips != null && audioClips.Length > 0)
		{
			// Adds 1 to n-1 to the last index modulo n, so with more than one clip the same clip
			// never plays twice in a row. For example, n 4, last 2 and offset 3 give index 1; with
			// a single clip the index is 0.
			lastClip = (UnityEngine.Random.Range(1, audioClips.Length) + this.lastClip) % audioClips.Length;
			buttonsSource.clip = audioClips[lastClip];
			buttonsSource.Play();
		}
	}

	public void PlayEvent()
	{
		if (mainMenuButtons.IsAvailable)
		{
			CloseEye();
			// The control scheme menu opens only when the flag is set and no controller is
			// enabled; otherwise world selection is initialised before it fades in.
			if (showControllerSchemeMenu && !ControllerHandler.Instance.ControllerEnabled)
			{
				action = () =>
				{
					controlSchemeMenu.FadeIn();
				};
			}
			else
			{
				action = () =>
				{
					worldSelection.Init();
					worldSelection.FadeIn();
				};
			}
			// The action waits 0.5 s while the eye-close animation and sound play.
			actionTime = Time.time + MENU_DELAY;
			mainMenuButtons.PlayEvent();
		}
	}

	public void CreditsEvent()
	{
		if (mainMenuButtons.IsAvailable)
		{
			CloseEye();
			action = SceneManager.Instance.LoadCredits;
			actionTime = Time.time + MENU_DELAY;
			mainMenuButtons.CreditsEvent();
		}
	}

	public void ChooseUserEvent()
	{
		if (mainMenuButtons.IsAvailable)
		{
			CloseEye();
			action = SceneManager.Instance.LoadChooseUserScreen;
			actionTime = Time.time + MENU_DELAY;
			mainMenuButtons.ChooseUserEvent();
		}
	}

	public void OptionsEvent()
	{
		if (mainMenuButtons.IsAvailable)
		{
			CloseEye();
			mainMenuButtons.OptionsEvent();
			actionTime = Time.time + MENU_DELAY;
			action = optionsMenu.FadeIn;
		}
	}

	public void ExitEvent()
	{
		if (mainMenuButtons.IsAvailable)
		{
			CloseEye();
			action = Application.Quit;
			actionTime = Time.time + MENU_DELAY;
			mainMenuButtons.ExitEvent();
		}
	}

	public void FadeIn()
	{
		StartAnimations();
		fadeInButtonsTime = Time.time + 1f;
		eyeFollow.SetState(EyeFollowCurser.MainMenuStates.RecordAnimationOpen);
		eyeAnimation["eyeClose"].speed = 1f;
		eyeAnimation.Play("eyeOpen");
		eyeAudioSource.clip = openEyeSound;
		eyeAudioSource.Play();
		// Resets the control-scheme flag, and the models that CloseEye hid show again after one
		// second.
		showControllerSchemeMenu = false;
		showModels = true;
		showModelsTime = Time.time + 1f;
	}

	private void CloseEye()
	{
		eyeFollow.SetState(EyeFollowCurser.MainMenuStates.RecordAnimationClose);
		eyeAnimation["eyeClose"].speed = 1f;
		eyeAnimation.Play("eyeClose");
		eyeAudioSource.clip = closeEyeSound;
		eyeAudioSource.Play();
		HideModels();
	}
}
