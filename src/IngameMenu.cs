/*
 * Shows the in-game pause, retry and next-level menus as a bar that slides up under a row of
 * buttons. Each menu is a stored sequence of spacer and button transforms. Opening a menu detaches
 * whatever sits in the horizontal layout and reparents that menu's sequence into it, so buttons
 * and spacers are shared between menus rather than copied. Update opens the retry or next-level
 * menu from the world state, keeps a menu button selected for controller and keyboard play, and
 * animates the bar with unscaled time, so the bar still moves while game time is stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;

public class IngameMenu : MonoBehaviour
{
	public float animationTime = 0.5f;

	public Transform mainMenu;

	public Transform sound;

	public Transform virtualController;

	public Transform retry;

	public Transform nextLevel;

	public Transform showControls;

	public Transform space;

	public AudioClip[] buttonSounds;

	public AudioClip nextLevelSound;

	public Color barFlashColor1;

	public Color barFlashColor2;

	private float speed;

	private float nextLevelMenuOpenTime;

	private RectTransform cachedTransform;

	private GameObject bar;

	private RectTransform barTransform;

	private Image barImage;

	private float targetBarHeight;

	private MenuStructure optionsMenu;

	private MenuStructure retryMenu;

	private MenuStructure nextLevelMenu;

	private List<Transform> spaces;

	private Transform layout;

	private bool isMoving;

	private float barT;

	private AudioSource buttonAudioSource;

	private AudioSource nextLevelAudioSource;

	private bool shown;

	private bool initialized;

	private MenuStructure currentMenuStructure;

	private static IngameMenuButton[] GetPauseMenu()
	{
		return new IngameMenu.IngameMenuButton[]
		{
			IngameMenu.IngameMenuButton.Retry,
			IngameMenu.IngameMenuButton.MainMenu,
			IngameMenu.IngameMenuButton.ShowControls,
			IngameMenu.IngameMenuButton.Sound
		};
	}

	private void Start()
	{
		// This is bar progress per second: an animation time of 0.5 s gives 2, so barT reaches 1
		// after half a second.
		this.speed = 1f / this.animationTime;
		this.cachedTransform = base.GetComponent<RectTransform>();
		this.barTransform = this.cachedTransform.FindChildByName("Bar").GetComponent<RectTransform>();
		this.bar = this.barTransform.gameObject;
		this.barImage = this.bar.GetComponent<Image>();
		this.targetBarHeight = 0f;
		this.layout = this.cachedTransform.FindChildByName("Horizontal Layout");
		this.buttonAudioSource = base.gameObject.AddComponent<AudioSource>();
		this.nextLevelAudioSource = base.gameObject.AddComponent<AudioSource>();
		this.spaces = new List<Transform>();
		// Menus are built after the spaces list exists, because CreateMenu fills it. Setting
		// initialized afterwards lets Open, CloseIngameMenu and SoundEnabled act.
		this.CreateMenus();
		this.initialized = true;
	}

	private Transform GetButton(IngameMenu.IngameMenuButton button)
	{
		switch (button)
		{
		case IngameMenu.IngameMenuButton.MainMenu:
			return this.mainMenu;
		case IngameMenu.IngameMenuButton.Sound:
			return this.sound;
		case IngameMenu.IngameMenuButton.VirtualController:
			return this.virtualController;
		case IngameMenu.IngameMenuButton.Retry:
			return this.retry;
		case IngameMenu.IngameMenuButton.NextLevel:
			return this.nextLevel;
		case IngameMenu.IngameMenuButton.ShowControls:
			return this.showControls;
		default:
			return null;
		}
	}

	private void CreateMenus()
	{
		IngameMenu.IngameMenuButton[] menu = GetPauseMenu();
		// The pause menu's default selection is its first entry, Retry.
		this.optionsMenu = this.CreateMenu("PauseMenu", menu[0], menu);
		this.retryMenu = this.CreateMenu("RetryMenu", IngameMenu.IngameMenuButton.Retry, new IngameMenu.IngameMenuButton[]
		{
			IngameMenu.IngameMenuButton.MainMenu,
			IngameMenu.IngameMenuButton.Retry
		});
		this.nextLevelMenu = this.CreateMenu("NextLevel", IngameMenu.IngameMenuButton.NextLevel, new IngameMenu.IngameMenuButton[]
		{
			IngameMenu.IngameMenuButton.NextLevel
		});
	}

	private MenuStructure CreateMenu(string name, IngameMenu.IngameMenuButton mainButton, params IngameMenu.IngameMenuButton[] buttons)
	{
		// Buttons alternate with spacers, and the sequence starts and ends with a spacer. Two
		// buttons give space0, button0, space1, button1, space2, a length of 5.
		Transform[] transforms = new Transform[buttons.Length * 2 + 1];
		Transform mainTransform = null;
		for (int i = 0; i < buttons.Length; i++)
		{
			transforms[i * 2] = this.GetSpace(i);
			Transform buttonTransform = this.GetButton(buttons[i]);
			transforms[i * 2 + 1] = buttonTransform;
			if (buttons[i] == mainButton)
			{
				// If mainButton is not among buttons, the result's mainButton stays null.
				mainTransform = buttonTransform;
			}
		}
		transforms[transforms.Length - 1] = this.GetSpace(buttons.Length);
		return new MenuStructure(name, transforms, mainTransform);
	}

	private Transform GetSpace(int index)
	{
		// Spacers are pooled by slot and created on demand, so every menu reuses the same spacer
		// for the same position.
		while (index >= this.spaces.Count)
		{
			Transform newSpace = UnityEngine.Object.Instantiate<GameObject>(this.space.gameObject).transform;
			newSpace.SetParent(null, true);
			this.spaces.Add(newSpace);
		}
		return this.spaces[index];
	}

	public bool MenuShown
	{
		get
		{
			return this.shown;
		}
		set
		{
			if (value)
			{
				this.OpenMenu();
			}
			else
			{
				this.CloseIngameMenu();
			}
		}
	}

	public void OpenMenu()
	{
		if (!SceneManager.Instance.IsCredits)
		{
			// These heights are the bar's final anchored Y for each menu. The pause menu does not
			// open in the credits scene.
			this.targetBarHeight = 428f;
			this.Open(this.optionsMenu);
		}
	}

	private void OpenNextLevel()
	{
		this.targetBarHeight = 200f;
		this.nextLevelMenuOpenTime = Time.time;
		this.Open(this.nextLevelMenu);
	}

	public void OpenRetry()
	{
		this.targetBarHeight = 260f;
		this.Open(this.retryMenu);
	}

	private void Open(MenuStructure menuStructure)
	{
		if (!this.initialized)
		{
			return;
		}
		// The open menu is closed first, so buttons that the new menu lacks do not stay in the
		// layout.
		if (this.shown)
		{
			this.CloseIngameMenu();
		}
		// The bar restarts from Y 0, and Move lerps it up to targetBarHeight.
		this.barTransform.anchoredPosition = this.barTransform.anchoredPosition.ReplaceY(0f);
		this.AddButtons(menuStructure.transforms.ToArray<Transform>());
		this.currentMenuStructure = menuStructure;
		this.bar.SetActive(true);
		this.barT = 0f;
		this.isMoving = true;
		this.shown = true;
	}

	public void CloseIngameMenu()
	{
		if (!this.initialized)
		{
			return;
		}
		this.bar.SetActive(false);
		this.RemoveButtons();
		this.isMoving = false;
		this.shown = false;
		EventSystem.current.SetSelectedGameObject(null);
	}

	private void RemoveButtons()
	{
		while (this.layout.childCount > 0)
		{
			// Each pass detaches child 0, since each SetParent lowers childCount until the layout
			// is empty.
			this.layout.GetChild(0).SetParent(null, true);
		}
	}

	private void AddButtons(Transform[] menu)
	{
		for (int i = 0; i < menu.Length; i++)
		{
			menu[i].SetParent(this.layout, true);
		}
	}

	private void Update()
	{
		this.HandleNextDream();
		this.HandleDisable();
		this.HandleRetry();
		if (this.MenuShown)
		{
			// Flashing starts once the bar has stopped and more than 2.5 s have passed since the
			// last next-level open. PingPong then swings between the two colours each second. For
			// the pause and retry menus the reference is the last next-level open time, zero at
			// first, so they usually flash as soon as the bar stops.
			if (!this.isMoving && Time.time - this.nextLevelMenuOpenTime > 2.5f)
			{
				this.barImage.color = Color.Lerp(this.barFlashColor1, this.barFlashColor2, Mathf.PingPong(Time.time - this.nextLevelMenuOpenTime - 2.5f, 1f));
			}
			bool playSelect = true;
			// With a controller or keyboard, if nothing is selected or the selection lies outside
			// the current menu, focus is reset to the menu's main button so navigation has a
			// starting point.
			if (ControllerHandler.Instance.ControlMode == ControllerHandler.ControlType.Controller || ControllerHandler.Instance.ControlMode == ControllerHandler.ControlType.Keyboard)
			{
				if (EventSystem.current.currentSelectedGameObject != null)
				{
					for (int i = 0; i < this.currentMenuStructure.transforms.Length; i++)
					{
						if (EventSystem.current.currentSelectedGameObject == this.currentMenuStructure.transforms[i].gameObject)
						{
							playSelect = false;
							break;
						}
					}
				}
				if (playSelect)
				{
					EventSystem.current.SetSelectedGameObject(null);
					EventSystem.current.SetSelectedGameObject(this.currentMenuStructure.mainButton.gameObject);
				}
			}
		}
		this.Move();
	}

	private void HandleRetry()
	{
		// The retry menu opens only while no menu is shown, so a pause menu that is open at game
		// over stays until it is closed.
		if (WorldState.CurrentState == WorldState.State.GameOver && !this.MenuShown)
		{
			this.OpenRetry();
		}
	}

	private void HandleNextDream()
	{
			switch (WorldState.CurrentState)
			{
			case WorldState.State.Outro:
			case WorldState.State.YouWin:
				if (!SceneManager.Instance.IsCredits && !this.MenuShown)
				{
					this.OpenNextLevel();
				}
				break;
			default:
				break;
			}
	}

	private void HandleDisable()
	{
		if (WorldState.CurrentState == WorldState.State.FadeOut)
		{
			// Only the bar is hidden; the buttons stay in the layout and shown stays true.
			this.bar.SetActive(false);
		}
	}

	public void PlayButtonSound()
	{
		if (this.buttonSounds != null && this.buttonSounds.Length > 0 && this.buttonAudioSource != null)
		{
			this.buttonAudioSource.clip = this.buttonSounds[UnityEngine.Random.Range(0, this.buttonSounds.Length)];
			this.buttonAudioSource.spatialBlend = 0f;
			this.buttonAudioSource.volume = 1f;
			this.buttonAudioSource.Play();
		}
	}

	public void MainMenu()
	{
		TimeManager.MenuPause = false;
		SceneManager.Instance.LoadMenu();
	}

	public void Retry()
	{
		TimeManager.MenuPause = false;
		SceneManager.Instance.ReloadCurrentLevel();
		AchievementUnlocker.IncreaseRetryAmount();
	}

	public bool SoundEnabled
	{
		get
		{
			return AudioManager.active;
		}
		set
		{
			if (!this.initialized)
			{
				return;
			}
			// The sound is toggled only when the current state differs, so assigning the current
			// value does nothing.
			if (AudioManager.active != value)
			{
				AudioManager.ToggleSound();
			}
		}
	}

	public bool VirtualControllerEnabled
	{
		get
		{
			return ControllerHandler.useVirtualJoystick;
		}
		set
		{
			ControllerHandler.useVirtualJoystick = value;
		}
	}

	public void NextLevel()
	{
		// Every other AudioSource in the scene, the button source included, is muted before the
		// next-level sound plays. The FadeOut state then makes HandleDisable hide the bar from the
		// next Update.
		this.CutOffAllSounds();
		WorldState.SetState(WorldState.State.FadeOut);
		this.nextLevelAudioSource.clip = this.nextLevelSound;
		this.nextLevelAudioSource.spatialBlend = 0f;
		this.nextLevelAudioSource.volume = 1f;
		this.nextLevelAudioSource.Play();
	}

	private void CutOffAllSounds()
	{
		AudioSource[] audioSources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
		for (int i = 0; i < audioSources.Length; i++)
		{
			if (audioSources[i] != this.nextLevelAudioSource)
			{
				audioSources[i].volume = 0f;
			}
		}
	}

	private void Move()
	{
		if (this.isMoving)
		{
			this.barT = Mathf.MoveTowards(this.barT, 1f, this.speed * Time.unscaledDeltaTime);
			this.barTransform.anchoredPosition = this.barTransform.anchoredPosition.ReplaceY(Mathf.Lerp(0, this.targetBarHeight, this.barT));
			// Movement stops when barT reaches 1, which also lets the colour flash begin.
			this.isMoving = (this.barT < 1);
		}
	}

	/// <summary>
	/// Describes one menu: transforms is the ordered spacer and button sequence placed into the
	/// layout, and mainButton is the default selection.
	/// </summary>
	private struct MenuStructure
	{
		public string name;
		public Transform[] transforms;
		public Transform mainButton;

		public MenuStructure(string name, Transform[] transforms, Transform mainButton)
		{
			this.name = name;
			this.transforms = transforms;
			this.mainButton = mainButton;
		}
	}

	private enum IngameMenuButton
	{
		MainMenu,
		Sound,
		VirtualController,
		Retry,
		NextLevel,
		ShowControls
	}
}
