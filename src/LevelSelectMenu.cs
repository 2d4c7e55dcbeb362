/*
 * Runs a level picker for one world as a horizontal strip of thumbnail buttons, grouped three to a
 * page. The strip can be dragged with the mouse, paged with arrow buttons or stepped with a
 * controller stick, and it eases to one of five fixed page offsets. Update gathers input and
 * advances the snap. OnGUI runs the fade, then acts on a finished choice, then draws the grid,
 * title and arrows. FadeIn must run to show the menu. Choosing a level or going back starts a
 * fade-out, and HandleLevelChange loads the level or returns to the world menu only once that fade
 * has ended.
 */
using UnityEngine;
using System;
public class LevelSelectMenu : Script {
	public BackMenu backMenu;
	public Font levelNumberFontSmall;
	public Font levelNumberFontBig;
	GUIStyle currentButtonStyle;
	public GUIStyle buttonStyle = new GUIStyle();
	public GUIStyle titleStyle = new GUIStyle();
	GUIStyle blankStyle = new GUIStyle();
	public GUIStyle rightArrowStyle = new GUIStyle();
	public GUIStyle leftArrowStyle = new GUIStyle();

	public Vector2 levelButtonSize4x3;
	public Vector2 levelButtonSize16x10;
	public Vector2 gridSize4x3;
	public Vector2 gridSize16x10;
	public float fadeTime = 1.35f;
	public Vector2 gridOffset = Vector2.zero;
	public Vector2 gridMargin = new Vector2 (1f, 1f);
	public Vector2 titleSize = new Vector2 (100f, 12f);
	public float decorationTransparency = 0.5f;
	public float snapDuration = 0.25f;
	public float levelSelectSnapDuration = 0.15f;

	bool showMenu = false;
	bool changingLevel = false;
	bool back = false;
	
	/// <summary>
	/// Quadrants of levelDecoration in normalized texture coordinates, one for each level state.
	/// </summary>
	Rect lockOriginRect = new Rect (0f, 0.5f, 0.5f, 0.5f);
	Rect openOriginRect = new Rect (0.5f, 0.5f, 0.5f, 0.5f);
	Rect completedOriginRect = new Rect (0f, 0f, 0.5f, 0.5f);
	
	Texture2D[] levelThumbnails;
	bool allowLevelSelect = true;
	int selectedLevel = -1;
	int selectedWorld = 0;
	/// <summary>
	/// Setting the world reloads its levels and recomputes startLevel, but the grid position only
	/// follows at the next Init, which FadeIn runs.
	/// </summary>
	public int SelectedWorld {
		get {
			return selectedWorld;
		}
		set {
			selectedWorld = value;
			levels = SceneManager.Instance.GetLevels(selectedWorld);
			SetStartLevel();
		}
	}

	public float minX = -9350f;
	public float minMinX = -10500f;
	
	bool fading;
	float fadeStart;
	float fadeOrigin;
	float alpha;
	public Interpolation snapInterpolation;

	/// <summary>
	/// Scroll offsets in pixels for each page, one table per aspect; the page of a level is its
	/// index / 3, so level 7 uses entry 2 (-3374 at 4:3).
	/// </summary>
	float[] interpolateTargets4x3 = new float[] { -91f, -1719f, -3374f, -5026f, -6684f };
	float[] interpolateTargets16x10 = new float[] { -91f, -1756f, -3450f, -5106f, -6798f };

	WorldSelectMenu worldMenu;

	public Rect rightArrowRectangle4x3;
	public Rect rightArrowRectangle16x10;
	Rect internalRightArrowRectangle;
	public Rect leftArrowRectangle4x3;
	public Rect leftArrowRectangle16x10;
	Rect internalLeftArrowRectangle;

	bool interpolating;
	float interpolateTarget;
	float interpolateOrigin;
	float startInterpolate;

	/// <summary>
	/// True while an arrow-started snap runs; it blocks further arrow clicks and the mouse-release
	/// snap until Update finishes the interpolation.
	/// </summary>
	bool arrowSwitch;

	int deltaIndex;
	float inputStartX;
	float inputX;
	
	/// <summary>
	/// Resting scroll offset of the strip; while the mouse is held, DrawGrid adds the live drag
	/// distance inputX - inputStartX on top of it.
	/// </summary>
	float lastGridPositionX;
	
	int targetInterpolation;

	ControllerHandler controllerHandler;
	/// <summary>
	/// Controller-highlighted level index, separate from selectedLevel, which is -1 until a level
	/// is actually chosen for loading.
	/// </summary>
	int levelSelected;
	bool movingInMenu;
	bool controllerEnabledLastFrame;
	
	float lastUpdate;
	/// <summary>
	/// Ring buffer of the 20 most recent drag deltas, read by SetInterpolate to detect a fling.
	/// </summary>
	float[] deltaPositions;
	
	AudioHolder bellAudioHolder;
	MainMenuGUI mainMenu;
	
	public Texture2D[] worldLevelThumbnails;
	public Texture2D levelDecoration;
	public AudioClip levelSelectedSound;

	string menuDreamSelectionString = "MenuDreamSelection";

	Level[] levels;

	/// <summary>
	/// Levels and startLevel must be set before Init, because Init indexes the page tables with
	/// startLevel / 3.
	/// </summary>
	void Start () {
		//Android TV Arrow Positions
		if (GlobalVariables.isAndroidTV) {
			leftArrowRectangle16x10.x = 6.91f;
			rightArrowRectangle16x10.x = 92.80f;
			titleSize.y = 19.7f;
		}

		levelThumbnails = worldLevelThumbnails;
		
		worldMenu = GetComponent<WorldSelectMenu>();
		controllerHandler = ControllerHandler.Instance;
		bellAudioHolder = FindObjectOfType<AudioHolder>();
		mainMenu = GetComponent<MainMenuGUI>();

		levels = SceneManager.Instance.GetLevels(selectedWorld);
		SetStartLevel();
		currentButtonStyle = new GUIStyle(buttonStyle);

		Init ();
	}

	/// <summary>
	/// Sets startLevel to the index after the last completed level, so with levels 0 and 1 complete
	/// it is 2. A completed last level pushes it to the level count, which falls back to 0.
	/// </summary>
	void SetStartLevel () {
		startLevel = 0;
		for (int i = 0; i < levels.Length; i++) {
			var level = levels[i];
			if (level.IsComplete)
				startLevel = i+1;
		}
		/* If all levels are complete, default; otherwise the first incomplete level will determine the page. */
		if (startLevel >= levels.Length)
		{
			startLevel = 0;
			targetInterpolation = 0;
		}
	}

	int startLevel;

	/// <summary>
	/// Resets per-showing state and jumps straight to the start page without easing: startLevel 4
	/// gives page 1 and offset -1719 at 4:3. startLevel / 3 has to stay below 5, the length of the
	/// tables.
	/// </summary>
	void Init () {
		showMenu = false;
		
		changingLevel = false;
		selectedLevel = -1;
		levelSelected = startLevel;
		movingInMenu = false;
		controllerEnabledLastFrame = controllerHandler.ControllerEnabled;
		inputStartX = 0f;
		inputX = 0f;
		targetInterpolation = levelSelected / 3;
		deltaPositions = new float[20];
		lastUpdate = Time.time;

		switch (GUIScaleUtility.Aspect) {
		case SupportedAspect.A4x3:
			lastGridPositionX = interpolateTargets4x3[levelSelected / 3];
			break;
		case SupportedAspect.A16x10:
			lastGridPositionX = interpolateTargets16x10[levelSelected / 3];
			break;
		}
	}

	/// <summary>
	/// HandleFade runs before HandleLevelChange, so the level loads or the world menu opens in the
	/// same frame the fade-out reaches its end.
	/// </summary>
	void OnGUI () {
		if (!showMenu) return;
		
		GUIScaleUtility.Update();
		HandleFade();
		HandleLevelChange();
		
		GUI.color = GUI.color.ReplaceA(alpha);
		DrawGrid(selectedWorld, Vector2.zero);
		DrawTitle(selectedWorld, Vector2.zero);

		DrawRightArrow();
		DrawLeftArrow();
	}
	
	void Update () {
		if (!showMenu) return;

		// When the controller switches off this frame, the pending drag distance is folded into
		// the resting offset and the strip snaps to the nearest page.
		if (!controllerHandler.ControllerEnabled && controllerEnabledLastFrame && !arrowSwitch) {
			lastGridPositionX += (inputX - inputStartX);
			inputX = inputStartX;
			SetInterpolate ();
		}

		CheckController ();
		
		if(controllerHandler.Back || (Input.GetKeyDown(KeyCode.Escape)
	             || (GlobalVariables.IsAppleTV && controllerHandler.Pause))) {
			GoBack();
		}

		allowLevelSelect = !arrowSwitch;
		// The branches form one chain, so the snap only advances on frames with no mouse-button
		// activity.
		if (Input.GetMouseButtonDown(0) && !GlobalVariables.IsAppleTV) {
			inputX = GUIScaleUtility.GetMousePosition().x; 
			inputStartX = inputX;
			allowLevelSelect = true;

		} else if (Input.GetMouseButton(0) && !GlobalVariables.IsAppleTV) {
			// Drag deltas are sampled at most every 10 ms as previous minus current x, so a
			// leftward drag records positive values.
			if (Time.time - lastUpdate > 0.01f) {
				AddToDeltaPositions(inputX - GUIScaleUtility.GetMousePosition().x);
				lastUpdate = Time.time;
			}
			inputX = GUIScaleUtility.GetMousePosition().x;
			// Moving more than 32 pixels from the press point turns the press into a drag, so
			// releasing it over a button does not pick that level.
			if (Mathf.Abs(inputX - inputStartX) > 32f) {
				allowLevelSelect = false;
			}
		} else if (Input.GetMouseButtonUp(0) && !arrowSwitch && !GlobalVariables.IsAppleTV) {
			// On release the drag distance becomes part of the resting offset and is zeroed, which
			// keeps the drawn position unchanged when the snap begins.
			lastGridPositionX += (inputX - inputStartX);
			inputX = inputStartX;
			SetInterpolate();
		} else if (interpolating) {
			float t = Mathf.Clamp01 ((Time.time - startInterpolate)/snapDuration);
			lastGridPositionX = Interpolate.Get (interpolateOrigin, interpolateTarget, t, snapInterpolation);
			if (t >= 1f) {
				interpolating = false;
				arrowSwitch = false;
			}
		}
	}
	
	void CheckController () {
		if (!showMenu) return;
		// When the controller turns on, both input x values are set to the mouse x, so the drag
		// term becomes zero.
		if (controllerHandler.ControllerEnabled && !controllerEnabledLastFrame) {
			inputX = GUIScaleUtility.GetMousePosition().x;
			inputStartX = inputX; 
			lastGridPositionX += (inputX - inputStartX);
			allowLevelSelect = true;
		}

		// movingInMenu allows one step per push of the stick. The stick must return inside the
		// ±0.2 dead zone before another step, and that return reaches the final else.
		if (controllerHandler.JoyHorizontal < -0.2f) {
			if (!movingInMenu) {
				movingInMenu = true;
				levelSelected++;

				int levelCount = SceneManager.Instance.GetLevelCount(selectedWorld);
				if (levelSelected > levelCount - 1)
				{
					// Clamped to the last level. The strip then snaps to that level's page, so
					// level 5 snaps to page 1.
					levelSelected = levelCount - 1;
				}

				switch(GUIScaleUtility.Aspect) {
				case SupportedAspect.A4x3:
					SetInterpolate(interpolateTargets4x3[levelSelected / 3]);
					break;
				case SupportedAspect.A16x10:
					SetInterpolate(interpolateTargets16x10[levelSelected / 3]);
					break;
				default:
					return;
				}
			}
		} else if (controllerHandler.JoyHorizontal > 0.2f) {
			if (!movingInMenu) {
				movingInMenu = true;
				levelSelected--;

				if (levelSelected < 0)
				{
					levelSelected = 0;
				}

				switch(GUIScaleUtility.Aspect) {
				case SupportedAspect.A4x3:
					SetInterpolate(interpolateTargets4x3[levelSelected / 3]);
					break;
				case SupportedAspect.A16x10:
					SetInterpolate(interpolateTargets16x10[levelSelected / 3]);
					break;
				default:
					return;
				}
			}
		} else if (controllerHandler.Interact) {
			// The press only counts if the controller was already on last frame.
			if (controllerEnabledLastFrame) {
				var level = SceneManager.Instance.GetLevel(selectedWorld, levelSelected);
				if (!level.IsLocked && !changingLevel)
					SelectLevel (levelSelected);
			}
		} else {
			movingInMenu = false;
		}

		controllerEnabledLastFrame = controllerHandler.ControllerEnabled;
	}

	/// <summary>
	/// Wraps at the end of the buffer and overwrites the oldest sample.
	/// </summary>
	void AddToDeltaPositions (float position) {
		deltaPositions[deltaIndex] = position;
		deltaIndex++;
		if (deltaIndex >= deltaPositions.Length)
			deltaIndex = 0;
	}
	
	/// <summary>
	/// Grows the rect about its center: width 100 at scale 1.1 becomes 110, and xMin moves 5 to the
	/// left.
	/// </summary>
	Rect Scale(Rect rect, float scale) {
		float xCorrection = (rect.width * scale - rect.width) * 0.5f;
		float yCorrection = (rect.height * scale - rect.height) * 0.5f;

		return new Rect(rect.xMin - xCorrection, rect.yMin - yCorrection, rect.width * scale, rect.height * scale);
	}

	/// <summary>
	/// Chooses the page nearest to the current offset, with a one-page push for a fling. Both
	/// branches of the distance expression equal |lastGridPositionX - target|, so -1500 is 219 from
	/// -1719 and goes to page 1.
	/// </summary>
	void SetInterpolate () {
		float smallestPosition = float.MaxValue;
		int lastTargetI = targetInterpolation;
		targetInterpolation = 0;

		float[] interpolateTargets;
		switch(GUIScaleUtility.Aspect) {
		case SupportedAspect.A4x3:
			interpolateTargets = interpolateTargets4x3;
			break;
		case SupportedAspect.A16x10:
			interpolateTargets = interpolateTargets16x10;
			break;
		default:
			return;
		}

		for (int i = 0; i < interpolateTargets.Length; i++) {
			float position = Mathf.Abs(lastGridPositionX < 0 ? Mathf.Abs(lastGridPositionX) + interpolateTargets[i] : lastGridPositionX - interpolateTargets[i]);
			if (position < smallestPosition) {
				smallestPosition = position;
				targetInterpolation = i;
			}
		}
		// The max and min of the buffered deltas are taken, and the buffer is cleared for the next
		// drag.
		float max = float.MinValue;
		float min = float.MaxValue;
		for (int i = 0; i < deltaPositions.Length; i++) {
			if (deltaPositions[i] > max)
				max = deltaPositions[i];
			if (deltaPositions[i] < min)
				min = deltaPositions[i];
			deltaPositions[i] = 0f;
		}

		// A fling only counts when the nearest page did not change. Any sample above 100 pixels
		// moves one page forward, capped at page 4, and any sample below -100 moves one page back,
		// down to page 0.
		if (lastTargetI == targetInterpolation) {
			if (max > 100f && targetInterpolation < 4)
				targetInterpolation++;
			else if (min < -100 && targetInterpolation > 0)
				targetInterpolation--;
		}
		SetInterpolate(interpolateTargets[targetInterpolation]);
	}
	
	/// <summary>
	/// Starts easing from the current offset; Update moves lastGridPositionX toward the target over
	/// snapDuration.
	/// </summary>
	void SetInterpolate(float target) {
		interpolateTarget = target;
		interpolateOrigin = lastGridPositionX;
		startInterpolate = Time.time;
		interpolating = true;
	}

	void DrawRightArrow() {

		switch(GUIScaleUtility.Aspect) {
		case SupportedAspect.A4x3:
			internalRightArrowRectangle = GUIScaleUtility.GetRectFromCenterPercentage(rightArrowRectangle4x3);
			break;
		case SupportedAspect.A16x10:
			internalRightArrowRectangle = GUIScaleUtility.GetRectFromCenterPercentage(rightArrowRectangle16x10);
			break;
		default:
			return;
		}

		bool mouseOver = Input.GetMouseButton (0) && internalRightArrowRectangle.Contains (GUIScaleUtility.GetMousePosition ());
		Rect arrowRectangle = !fading && mouseOver ? Scale (internalRightArrowRectangle, 1.1f) : internalRightArrowRectangle;

		// With a controller, the arrow also hides once the highlighted level is among the last
		// three. Both tables have five entries, so the last-page test holds for either aspect.
		bool showArrow = controllerHandler.ControllerEnabled && (levelSelected < levels.Length - 3) && targetInterpolation != interpolateTargets4x3.Length - 1;
		if (!controllerHandler.ControllerEnabled)
			showArrow = targetInterpolation != interpolateTargets4x3.Length - 1;

		if (showArrow && !arrowSwitch)
			if (GUI.Button(arrowRectangle, string.Empty, rightArrowStyle)) {
				arrowSwitch = true;
				targetInterpolation++;

				switch(GUIScaleUtility.Aspect) {
				case SupportedAspect.A4x3:
					SetInterpolate(interpolateTargets4x3[targetInterpolation]);
					break;
				case SupportedAspect.A16x10:
					SetInterpolate(interpolateTargets16x10[targetInterpolation]);
					break;
				}
			}
		
	}

	void DrawLeftArrow() {

		switch(GUIScaleUtility.Aspect) {
		case SupportedAspect.A4x3:
			internalLeftArrowRectangle = GUIScaleUtility.GetRectFromCenterPercentage(leftArrowRectangle4x3);
			break;
		case SupportedAspect.A16x10:
			internalLeftArrowRectangle = GUIScaleUtility.GetRectFromCenterPercentage(leftArrowRectangle16x10);
			break;
		default:
			return;
		}

		bool mouseOver = Input.GetMouseButton (0) && internalLeftArrowRectangle.Contains (GUIScaleUtility.GetMousePosition ());
		Rect arrowRectangle = !fading && mouseOver ? Scale (internalLeftArrowRectangle, 1.1f) : internalLeftArrowRectangle;

		// With a controller, the arrow needs the highlighted level to be beyond the first page,
		// which means an index above 2.
		bool showArrow = controllerHandler.ControllerEnabled && (levelSelected > (3 - 1)) && targetInterpolation != 0;
		if (!controllerHandler.ControllerEnabled)
			showArrow = targetInterpolation != 0;


		if (showArrow && !arrowSwitch)
			if (GUI.Button(arrowRectangle, string.Empty, leftArrowStyle)) {
				arrowSwitch = true;
				targetInterpolation--;

				switch(GUIScaleUtility.Aspect) {
				case SupportedAspect.A4x3:
					SetInterpolate(interpolateTargets4x3[targetInterpolation]);
					break;
				case SupportedAspect.A16x10:
					SetInterpolate(interpolateTargets16x10[targetInterpolation]);
					break;
				}
			}
	}

	/// <summary>
	/// Ignored while fading or hidden. The back flag makes HandleLevelChange return to the world
	/// menu after the fade-out ends.
	/// </summary>
	public void GoBack () {
		if (fading || !showMenu) return;
		mainMenu.ButtonSound();
		back = true;
		FadeOut();
	}

	void HandleLevelChange () {
		// Waits for any fade to end, and returns when no level is chosen and no back request is
		// pending.
		if (fading || (selectedLevel == -1 && !back)) return;
		showMenu = false;
		
		if (back) {
			back = false;
			worldMenu.FadeIn();
		}
		else {
			SceneManager.Instance.LoadLevel(selectedWorld, selectedLevel);
		}
	}

	void HandleFade () {
		if (!fading) return;
		float t = Mathf.Clamp01((Time.time - fadeStart) / fadeTime);
		// With origin 0 alpha rises from 0 to 1, and with origin 1 it falls from 1 to 0. With
		// fadeTime 1.35, at 0.675 s t is 0.5 and alpha is 0.5 in both directions.
		alpha = Mathf.Abs(fadeOrigin - t);
		if (t >= 1f) {
			fading = false;
		}
	}
	
	void DrawTitle(int world, Vector2 offset) {
		
		// x 50 and y half the height are center coordinates for GetRectFromCenterPercentage, which
		// places the title at the top middle.
		Rect titleRect = new Rect(50f, titleSize.y / 2, titleSize.x, titleSize.y);
		
		GUI.Label(GUIScaleUtility.GetRectFromCenterPercentage(Grid.AddOffset(titleRect, offset)),
		          LocalizationManager.GetStringResource(menuDreamSelectionString), titleStyle);
	}
	
	void DrawGrid(int world, Vector2 offset) {

		Vector2 levelButtonSize;
		Rect gridRectangle;
		switch(GUIScaleUtility.Aspect) {
		case SupportedAspect.A4x3:
			levelButtonSize = levelButtonSize4x3;
			// The grid is centered in the 100-unit percentage space: a width of 80 starts at 10
			// plus gridOffset.
			gridRectangle = new Rect(
				gridOffset.x + offset.x + (100 - gridSize4x3.x) / 2,
				gridOffset.y + offset.y + (100 - gridSize4x3.y) / 2,
				gridSize4x3.x, gridSize4x3.y
				);
			break;
		case SupportedAspect.A16x10:
			levelButtonSize = levelButtonSize16x10;
			gridRectangle = new Rect(
				gridOffset.x + offset.x + (100 - gridSize16x10.x) / 2,
				gridOffset.y + offset.y + (100 - gridSize16x10.y) / 2,
				gridSize16x10.x, gridSize16x10.y
				);
			break;
		default:
			return;
		}
		
		for (int i = 0, iEnd = levels.Length; i < iEnd; i++) {
			
			// The chosen level stays fully opaque while the rest fade out.
			if (selectedLevel == i) {
				GUI.color = GUI.color.ReplaceA(1);
			} else {
				GUI.color = GUI.color.ReplaceA(alpha);
			}

			Rect buttonRectangle;
			// Every third button gets an extra 200-pixel shift, which opens a gap between pages.
			// The live drag and the resting scroll offset are added to each button.
			int xDisplace = i / 3;
			buttonRectangle = Grid.AddOffset(
				GUIScaleUtility.GetRectFromPercentage(
					new Rect(
						gridRectangle.xMin + i * (levelButtonSize.x + gridMargin.x),
						gridRectangle.yMin,
						levelButtonSize.x, levelButtonSize.y)
					),
				new Vector2(inputX - inputStartX + lastGridPositionX + xDisplace * 200, 0f)
			);

			DrawButton(levels[i], buttonRectangle);
		}
	}
	
	void DrawButton(Level level, Rect button) {
		bool mouseOverButton = !GlobalVariables.IsAppleTV && Input.GetMouseButton(0) && button.Contains(GUIScaleUtility.GetMousePosition());
		// levelSelected is an index into this world's levels and is compared with level.ID.
		bool controllerSelect = controllerHandler.ControllerEnabled && levelSelected == level.ID;

		// Locked levels and fading frames never enlarge.
		bool hover = !fading && !level.IsLocked && (mouseOverButton || controllerSelect);
		Rect adjustedButton = hover ? Scale(button, 1.1f) : button;
		
		GUI.DrawTextureWithTexCoords(adjustedButton,
		                             levelThumbnails[level.WorldID],
		                             GetOriginRect(level.ID, levelThumbnails[level.WorldID])
		                             );
		
		bool decorate = true;
		switch (level.State) {
		case Level.LevelState.Locked:
			//Decorate with decoration texture
			GUI.DrawTextureWithTexCoords(adjustedButton, levelDecoration, openOriginRect);
			GUI.DrawTextureWithTexCoords(adjustedButton, levelDecoration, lockOriginRect);
			decorate = false;
			break;
		case Level.LevelState.Open:
			//Decorate with decoration texture
			GUI.DrawTextureWithTexCoords(adjustedButton, levelDecoration, openOriginRect);
			break;
		case Level.LevelState.Complete:
		default:
			GUI.DrawTextureWithTexCoords(adjustedButton, levelDecoration, completedOriginRect);
			break;
		}

		currentButtonStyle.font = hover ? levelNumberFontBig : levelNumberFontSmall;
		// Locked levels show no number.
		if (level.State != Level.LevelState.Locked) GUI.Label(adjustedButton, (level.ID + 1).ToString(), currentButtonStyle);

		// Locked levels return before the hidden button, so the mouse cannot choose them.
		if (!decorate) return;
		//Draw button, but make it invisible
		if (!fading && !GlobalVariables.IsAppleTV && GUI.Button(button, string.Empty, blankStyle)) {
			// Ignored once a level is loading, or when the press was a drag.
			if (changingLevel || !allowLevelSelect) return;
			SelectLevel(level.ID);
		}
	}
	
	/// <summary>
	/// Reads the thumbnail from a 4 by 4 atlas with rows counted from the top. Level 5 gives x 0.25
	/// and y 1 - 0.25 - 0.25 = 0.5.
	/// </summary>
	Rect GetOriginRect(int level, Texture2D texture) {
		return new Rect(
			(level % 4) * 0.25f, //x
			1f - (level / 4) * 0.25f - 0.25f,         //y
			0.25f, 0.25f);
	}
	
	/// <summary>
	/// changingLevel blocks a second choice, and the level loads when the fade-out ends.
	/// </summary>
	void SelectLevel(int level) {
		changingLevel = true;
		selectedLevel = level;
		FadeOut();
		bellAudioHolder.PlayClipOnce(levelSelectedSound, true);
	}
	
	/// <summary>
	/// Registers GoBack as the back menu's action, resets all state through Init and shows the
	/// menu, fading in from alpha 0.
	/// </summary>
	public void FadeIn() {
		this.backMenu.FadeIn();
		this.backMenu.BackAction = GoBack;
		Init();
		showMenu = true;
		Fade(0);
	}
	public void FadeOut() {
		Fade(1);
	}
	void Fade(float origin) {
		fading = true;
		fadeStart = Time.time;
		fadeOrigin = origin;
	}
}
