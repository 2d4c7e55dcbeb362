/*
 * Lists the worlds as immediate-mode GUI buttons, with locked worlds drawn as plain labels. Init
 * must run before the menu is shown, because OnGUI reads the array it fills. Picking a world hands
 * its ID to the level select menu on the same object. Going back, by Escape, the controller or the
 * back menu, returns to the main menu.
 */
using UnityEngine;

public class WorldSelectMenu : MonoBehaviour
{
	public BackMenu backMenu;
	public GUIStyle worldStyle = new GUIStyle();
	public Rect firstWorldRectangle = new Rect(50f, 30f, 40f, 10f);
	public float worldSpacing = 12f;

	private World[] worlds;
	private bool showMenu;
	private MainMenuGUI mainMenu;
	private LevelSelectMenu levelSelect;

	private void Awake()
	{
		mainMenu = GetComponent<MainMenuGUI>();
		levelSelect = GetComponent<LevelSelectMenu>();
	}

	public void Init()
	{
		worlds = SceneManager.Instance.GetWorlds();
	}

	public void FadeIn()
	{
		backMenu.FadeIn();
		backMenu.BackAction = GoBack;
		showMenu = true;
	}

	private void Update()
	{
		if (showMenu && (Input.GetKeyDown(KeyCode.Escape) || ControllerHandler.Instance.Back))
		{
			GoBack();
		}
	}

	private void OnGUI()
	{
		if (!showMenu) return;

		GUIScaleUtility.Update();
		for (int i = 0; i < worlds.Length; i++)
		{
			Rect rect = firstWorldRectangle;
			// Row i sits i times worldSpacing below the first row; for example, row 2 with spacing
			// 12 gets y 30 + 24 = 54 before GUIScaleUtility converts the rectangle.
			rect.y += i * worldSpacing;
			rect = GUIScaleUtility.GetRectFromCenterPercentage(rect);
			if (worlds[i].Locked)
			{
				GUI.Label(rect, worlds[i].Name, worldStyle);
			}
			else if (GUI.Button(rect, worlds[i].Name, worldStyle))
			{
				SelectWorld(worlds[i]);
			}
		}
	}

	private void SelectWorld(World world)
	{
		mainMenu.ButtonSound();
		showMenu = false;
		levelSelect.SelectedWorld = world.ID;
		levelSelect.FadeIn();
	}

	private void GoBack()
	{
		mainMenu.ButtonSound();
		showMenu = false;
		backMenu.FadeOut();
		mainMenu.FadeIn();
	}
}
