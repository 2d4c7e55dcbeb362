/*
 * A persistent singleton component that owns saved level progress and drives every scene change in
 * the game. Level loads run through a small state machine: a load request records a target and
 * shows the "Load" scene, and each later call to LoadLevel advances one step through an optional
 * cutscene and the loading scene until the level itself is loaded asynchronously. LoadNextLevel
 * reaches that next step through LoadTarget. Progress lives in a LevelCollection restored from the
 * auto-save or rebuilt from a fixed table. Changes only mark it dirty, and it is written when the
 * loading scene is entered or the app pauses or quits.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour
{
	public static int versionNumber = 0;

	private const string UNLOCK_LEVELS = "UnlockAllLevels";
	private const string BETA_EXPIRED = "BetaExpired";
	private const string SERIAL_KEY = "SerialKey";
	private const string MAIN_MENU = "MainMenu";
	private const string INIT_SCENE = "Initialize";
	private const string SPLASH = "SplashScreen";
	private const string CONTROLLER_SPLASH = "ControllerSplashScreen";
	private const string APPLE_TV_REMOTE_SPLASH = "AppleTVRemoteSplashScreen";
	private const string XIAOMI_LICENCE_CHECK = "XiaomiLicenseCheck";
	private const string XIAOMI_SPLASH = "XiaomiSplashScreen";
	private const string CHOOSE_USER = "ChooseUser";
	private const string XBOX_ONE_ENGAGEMENT = "XboxOneEngagementPrompt";
	private const string CREDITS = "End Scene";
	private const string LOAD = "Load";
	private const string LEVEL_COLLECTION_KEY = "LEVELS";
	private const string VERSION_KEY = "VERSION";

	/// <summary>
	/// Set either by EnsureExistence or by the first Start, so the instance is created lazily
	/// whichever happens first.
	/// </summary>
	private static SceneManager instance;

	/// <summary>
	/// Non-null only between LoadSceneAsync and OnLevelWasLoaded; activation is held back, so the
	/// new scene does not appear until allowSceneActivation is set to true through this operation.
	/// </summary>
	public AsyncOperation LoadOperation { get; private set; }

	/// <summary>
	/// Starts at Scene, the first enum value, which is one of the two states that accept a fresh
	/// LoadLevel request.
	/// </summary>
	private SceneState CurrentSceneState { get; set; }
	public static SceneManager Instance
	{
		get
		{
			EnsureExistence();
			return instance;
		}
	}

	/// <summary>
	/// Prefers a manager already in the scene and only builds a new GameObject when none exists,
	/// then initializes whichever one it settled on.
	/// </summary>
	private static void EnsureExistence()
	{
		if (instance != null) return;
		SceneManager sceneManager = FindObjectOfType<SceneManager>();
		if (sceneManager == null)
		{
			GameObject go = new GameObject("SceneManager",typeof(SceneManager));
			sceneManager = go.GetComponent<SceneManager>();
		}
		instance = sceneManager;
		sceneManager.Initialize();
	}
	
	/// <summary>
	/// Because EnsureExistence assigns instance before Start runs, a lazily found manager skips a
	/// second Initialize here. Destroy(this) removes only the extra component, not its GameObject.
	/// </summary>
	private void Start()
	{
		if (instance == null)
		{
			instance = this;
			Initialize();
		}
		else if (instance != this)
		{
			Debug.LogWarning("Multiple Scene Managers in scene.");
			Destroy(this);
		}
	}

	/// <summary>
	/// DontDestroyOnLoad on the component keeps its GameObject alive across scene loads, so
	/// progress and state survive every LoadScene call below.
	/// </summary>
	private void Initialize()
	{
		DontDestroyOnLoad(this);
		LoadLevelCollection();
		// With the configuration flag set, every level is marked complete on each start and the
		// progress is flagged for saving.
		if (PersistenceManager.Configuration.GetBool(UNLOCK_LEVELS,false))
		{
			UnlockAll();
			Save();
		}
	}
	
	private bool openSesameAchievementUnlocked;
	private bool saveDirty;
	private Level currentLevel;

	public Level PreviousLevel { get; private set; }
	public Level CurrentLevel
	{
		get { return currentLevel; }
		// Every assignment, null included, shifts the old value into PreviousLevel. LoadLoading
		// nulls CurrentLevel before the LoadLevel step sets the new one, so after a full load
		// chain PreviousLevel is null.
		set
		{
			PreviousLevel = currentLevel;
			currentLevel = value;
		}
	}

	public Level TargetLevel { get; private set; }

	public string TargetScene{get; private set;}

	private LevelCollection GameLevelCollection { get; set; }


	public float SceneStartTime { get; private set; }
	public bool IsSceneChanging { get; private set; }
	public bool IsLevelOne { get { return currentLevel != null && currentLevel.WorldID == 0 && currentLevel.ID == 0;}}
	/// <summary>
	/// Matches by scene name, which in the generated table belongs to both world 1 and world 3, so
	/// either last level counts.
	/// </summary>
	public bool IsLastLevel { get { return CurrentLevel != null && CurrentLevel.Name == "W2 15 - filler";}}

	/// <summary>
	/// If a scene arrives without going through this manager, CurrentLevel is re-resolved from the
	/// loaded scene name so later calls still know where the player is.
	/// </summary>
	private void OnLevelWasLoaded()
	{
		if (!IsSceneChanging)
		{
			Debug.LogWarning("Level change was unexpected.");
			SetCurrentLevel();
		}
		SceneStartTime = Time.time;
		IsSceneChanging = false;
		LoadOperation = null;
	}
	
	private void OnApplicationQuit()
	{
		// Save(true) writes only if something was marked dirty since the last write.
		Save(true);
		if (CurrentLevel != null)
		{
			Flurry.LogLevelEndEvent(LevelEndReason.Quit);
		}
	}

	private void OnApplicationPause(bool paused)
	{
		Save(true);
		if (paused)
		{
			if (CurrentLevel != null)
			{
				Flurry.LogLevelSuspendEvent();
			}
		}
	}

	/// <summary>
	/// MarkAsComplete(world, level) neither updates the collection nor saves immediately, so a
	/// single Update runs after the loop.
	/// </summary>
	void UnlockAll()
	{
		foreach (var l in GetLevels())
		{
			MarkAsComplete(l.WorldID, l.ID);
		}
		GameLevelCollection.Update();
	}

	/// <summary>
	/// Reloads progress from the auto-save and returns the state machine to Scene, discarding any
	/// half-finished level load.
	/// </summary>
	public void ResetState()
	{
		LoadLevelCollection();
		IsSceneChanging = false;
		TargetLevel = null;
		CurrentSceneState = SceneState.Scene;
	}
	
	/// <summary>
	/// Falls back to the fixed table when there is no auto-save or the loaded one fails IsOK. The
	/// rebuilt table is only marked dirty, not written yet.
	/// </summary>
	private void LoadLevelCollection()
	{
		bool loadOK = false;
		LevelCollection collection;
		if (PersistenceManager.GameData.TryLoadAutoSave(out collection))
		{
			GameLevelCollection = collection;
			loadOK = GameLevelCollection.IsOK();
		}
		if (!loadOK)
		{
			GameLevelCollection = GenerateLevels();
			Save();
		}
		SetCurrentLevel();
	}

	/// <summary>
	/// Scene names repeat between the normal and hard worlds, so the first level the collection
	/// returns with a matching name wins. With no match, CurrentLevel becomes null.
	/// </summary>
	void SetCurrentLevel()
	{
		foreach (var level in GameLevelCollection.GetLevels())
		{
			if (level.Name == Application.loadedLevelName)
			{
				CurrentLevel = level;
				return;
			}
		}
		CurrentLevel = null;
	}

	/// <summary>
	/// Builds four worlds of fifteen levels each. Worlds 2 and 3 reuse the scene names of worlds 0
	/// and 1, and the extra World constructor arguments set the per-world flags read later.
	/// </summary>
	static LevelCollection GenerateLevels()
	{
		var l = new LevelCollection
		{
			Worlds = new[]
			{
				new World(0, "World 1"){Levels = new[]
				{
					new Level(0, 0, "W1 01 - Basic intro","CutScene01"),
					new Level(0, 1, "W1 02 - filler"),
					new Level(0, 2, "W1 03 - filler"),
					new Level(0, 3, "W1 04 - Wall intro"),
					new Level(0, 4, "W1 05 - filler"),
					new Level(0, 5, "W1 06 - filler"),
					new Level(0, 6, "W1 07 - Portal intro"),
					new Level(0, 7, "W1 08 - filler"),
					new Level(0, 8, "W1 09 - filler","CutScene02"),
					new Level(0, 9, "W1 10 - filler"),
					new Level(0, 10, "W1 11 - Clock intro"),
					new Level(0, 11, "W1 12 - filler"),
					new Level(0, 12, "W1 13 - filler"),
					new Level(0, 13, "W1 14 - filler"),
					new Level(0, 14, "W1 15 - filler")
				}},
				new World(1, "World 2", false, true){Levels = new[]
				{
					new Level(1, 0, "W2 01 - World intro","CutScene03"),
					new Level(1, 1, "W2 02 - Fan intro"),
					new Level(1, 2, "W2 03 - filler"),
					new Level(1, 3, "W2 04 - Plank intro"),
					new Level(1, 4, "W2 05 - filler"),
					new Level(1, 5, "W2 06 - filler"),
					new Level(1, 6, "W2 07 - filler","CutScene04"),
					new Level(1, 7, "W2 08 - filler"),
					new Level(1, 8, "W2 09 - filler"),
					new Level(1, 9, "W2 10 - Dog intro"),
					new Level(1, 10, "W2 11 - filler"),
					new Level(1, 11, "W2 12 - filler"),
					new Level(1, 12, "W2 13 - filler"),
					new Level(1, 13, "W2 14 - filler"),
					new Level(1, 14, "W2 15 - filler")
				}},
				new World(2, "World 1 - HARD", true){Levels = new[]
				{
					new Level(2, 0, "W1 01 - Basic intro","CutScene01"),
					new Level(2, 1, "W1 02 - filler"),
					new Level(2, 2, "W1 03 - filler"),
					new Level(2, 3, "W1 04 - Wall intro"),
					new Level(2, 4, "W1 05 - filler"),
					new Level(2, 5, "W1 06 - filler"),
					new Level(2, 6, "W1 07 - Portal intro"),
					new Level(2, 7, "W1 08 - filler"),
					new Level(2, 8, "W1 09 - filler","CutScene02"),
					new Level(2, 9, "W1 10 - filler"),
					new Level(2, 10, "W1 11 - Clock intro"),
					new Level(2, 11, "W1 12 - filler"),
					new Level(2, 12, "W1 13 - filler"),
					new Level(2, 13, "W1 14 - filler"),
					new Level(2, 14, "W1 15 - filler")
				}},
				new World(3, "World 2 - HARD", true, true){Levels = new[]
				{
					new Level(3, 0, "W2 01 - World intro","CutScene03"),
					new Level(3, 1, "W2 02 - Fan intro"),
					new Level(3, 2, "W2 03 - filler"),
					new Level(3, 3, "W2 04 - Plank intro"),
					new Level(3, 4, "W2 05 - filler"),
					new Level(3, 5, "W2 06 - filler"),
					new Level(3, 6, "W2 07 - filler", "CutScene04"),
					new Level(3, 7, "W2 08 - filler"),
					new Level(3, 8, "W2 09 - filler"),
					new Level(3, 9, "W2 10 - Dog intro"),
					new Level(3, 10, "W2 11 - filler"),
					new Level(3, 11, "W2 12 - filler"),
					new Level(3, 12, "W2 13 - filler"),
					new Level(3, 13, "W2 14 - filler"),
					new Level(3, 14, "W2 15 - filler")
				}}
			}
		};

		l.Update();
		return l;
	}

	/// <summary>
	/// Deferred saving: a plain call only sets saveDirty, and the write happens on the next
	/// Save(true), for example from LoadLoading, pause or quit.
	/// </summary>
	void Save(bool instant = false)
	{
		if (instant)
		{
			if (saveDirty)
			{
				saveDirty = false;
				PersistenceManager.GameData.AutoSave(GameLevelCollection);
			}
		}
		else
		{
			saveDirty = true;
		}
	}

	public void ResetGame()
	{
		GameLevelCollection = GenerateLevels();
		Save();
	}

	bool HasTarget
	{
		get { return TargetLevel != null || TargetScene != null; }
	}

	/// <summary>
	/// A level target takes precedence over a scene target. TargetScene is cleared before loading
	/// so the next LoadNextLevel call does not load it again.
	/// </summary>
	void LoadTarget()
	{
		Log.Debug("Load Target");
		if (TargetLevel != null)
		{
			LoadLevel(TargetLevel);
		}
		else if (TargetScene != null)
		{
			CurrentSceneState = SceneState.Scene;
			CurrentLevel = null;
			var t = TargetScene;
			TargetScene = null;
			LoadSceneAsync(t);
		}
	}

	/// <summary>
	/// An unknown world or level ID yields null, which the overload below ignores.
	/// </summary>
	public void LoadLevel(int worldID, int levelID)
	{
		var level = GetLevel(worldID,levelID);
		LoadLevel(level);
	}

	public void LoadLevel(Level level)
	{
		LoadLevel(level, false);
	}

	/// <summary>
	/// Each call advances one step. With a cutscene: Level goes to LoadCutscene and shows the
	/// loading scene, then CutScene loads the cutscene, then LoadLevel shows the loading scene
	/// again, then Level loads the level scene. Without a cutscene or on restart, the first step
	/// goes straight to LoadLevel.
	/// </summary>
	public void LoadLevel(Level level, bool isRestart)
	{
		if (level == null) return;
		switch (CurrentSceneState)
		{
		case SceneState.Scene:
		case SceneState.Level:
		{
			TargetLevel = level;
			if (!isRestart && level.Cutscene != null)
			{
				CurrentSceneState = SceneState.LoadCutscene;
			}
			else
			{
				CurrentSceneState = SceneState.LoadLevel;
			}
			LoadLoading();
		}
		break;
		case SceneState.LoadCutscene:
		{
			CurrentSceneState = SceneState.CutScene;
			LoadSceneAsync(level.Cutscene);
		}
		break;
		case SceneState.CutScene:
		{
			CurrentSceneState = SceneState.LoadLevel;
			LoadLoading();
		}
		break;
		// Final step: the level becomes current and the target is cleared, so HasTarget is false
		// once the level is running.
		case SceneState.LoadLevel:
		{
			CurrentSceneState = SceneState.Level;
			CurrentLevel = level;
			TargetLevel = null;
			Flurry.LogLevelEnterEvent(CurrentLevel.ToString());
			LoadSceneAsync(CurrentLevel.Name);
		}
			break;
		default:
			Debug.LogError(string.Format("Unexpected scenestate: {0} while loading level.", CurrentSceneState));
			break;
		}

	}

	/// <summary>
	/// Resets world state before loading, and keeps the new scene inactive until
	/// allowSceneActivation is set on LoadOperation.
	/// </summary>
	private void LoadSceneAsync(string scene)
	{
		Log.Debug("Load Scene Async "+scene);
		WorldState.ResetAllStates();
		IsSceneChanging = true;
		LoadOperation = Application.LoadLevelAsync(scene);
		LoadOperation.allowSceneActivation = false;
	}

	/// <summary>
	/// A synchronous load that leaves WorldState and LoadOperation untouched, used for menus,
	/// splash screens, the loading scene and the final cutscene.
	/// </summary>
	private void LoadScene(string scene)
	{
		Log.Debug("Load Scene "+scene);
		IsSceneChanging = true;
		Application.LoadLevel(scene);
	}

	/// <summary>
	/// The restart flag skips the level's cutscene but still passes through the loading scene.
	/// </summary>
	public void ReloadCurrentLevel()
	{
		Log.Debug("Reload");
		if (CurrentLevel == null)
		{
			Debug.LogWarning("Attempting to run ReloadCurrentLevel in a scene which isn't a level.");
			return;
		}
		WorldState.ResetAllStates();
		Flurry.LogLevelEndEvent(LevelEndReason.Retry);
		LoadLevel(CurrentLevel, true);
	}

	
	/// <summary>
	/// Called when a level, cutscene or loading screen finishes. A pending target is resumed first,
	/// and the two ending scenes lead to the credits.
	/// </summary>
	public void LoadNextLevel()
	{
		Log.Debug("Load next level");
		if (HasTarget)
		{
			LoadTarget();
		}
		else if (Application.loadedLevelName == "11DefendingBobFromDangers" || Application.loadedLevelName == "CutScene05")// At endings 
		{
			LoadCredits();
		}
		else
		{
			if (CurrentLevel == null)
			{
				Debug.LogWarning("Attempting to run LoadNextLevel in a scene which isn't a level, loading screen nor a cutscene.");
				return;
			}
			// Argument order is level ID first, then world ID.
			var next = GameLevelCollection.GetNextLevel(CurrentLevel.ID,CurrentLevel.WorldID);
			// Moves on when the next level is in the same world, or when the current world is not
			// flagged to end with credits. Otherwise crossing into the next world is blocked here.
			if (next != null && (CurrentLevel.WorldID == next.WorldID || !GameLevelCollection.GetWorld(CurrentLevel.WorldID).EndWithcredits))
			{
				LoadLevel(next);
			}
			else if ((CurrentLevel.WorldID == 1 || CurrentLevel.WorldID == 3) && CurrentLevel.ID == 14)
			{
				// After the last level of world 1 or 3, the ending cutscene is loaded directly,
				// without the loading scene. The next LoadNextLevel call from that scene goes to
				// the credits.
				CurrentLevel = null;
				TargetLevel = null;
				LoadScene("CutScene05");
			}
			else
			{
				LoadCredits();
			}
  		}
 	}

	public void LoadBetaExpired()
	{
		Log.Debug("Load Beta Expired");
		CurrentLevel = null;
		LoadScene(BETA_EXPIRED);
	}

	/// <summary>
	/// Always goes to the menu. The serial key scene is reached only through LoadSerialKey.
	/// </summary>
	public void LoadSerialKeyOrMenu()
	{
		LoadMenu();
	}

	public void LoadSerialKey()
	{
		CurrentLevel = null;
		LoadScene(SERIAL_KEY);
	}
	
	/// <summary>
	/// The menu is reached through the loading scene: TargetScene is picked up by LoadTarget when
	/// LoadNextLevel is called there.
	/// </summary>
	public void LoadMenu()
	{
		Log.Debug("Load Menu");
		if (CurrentLevel != null)
		{
			Flurry.LogLevelEndEvent(LevelEndReason.QuitToMainMenu);
		}
		CurrentLevel = null;
		TargetLevel = null;
		TargetScene = MAIN_MENU;
		LoadLoading();
	}

	public void LoadInitScene()
	{
		Log.Debug("Load Init Scene");
		CurrentLevel = null;
		LoadScene(INIT_SCENE);
	}

	public void LoadSplashScreen()
	{
		Log.Debug("Load Splash Screen");
	 	CurrentLevel = null;
 		LoadScene(SPLASH);
	}
	
	public void LoadControllerScreen()
	{
		Log.Debug("Load Controller Splash Screen");
	 	CurrentLevel = null;
 		LoadScene(CONTROLLER_SPLASH);
	}

	public void LoadAppleTVRemoteScreen()
	{
		Log.Debug("Load Apple TV Remote Splash Screen");
		CurrentLevel = null;
		LoadScene(APPLE_TV_REMOTE_SPLASH);
	}

	public void LoadXiaomiLicenseCheckScreen()
	{
		Log.Debug("Load Xiaomi License Check Screen");
		CurrentLevel = null;
		LoadScene(XIAOMI_LICENCE_CHECK);
	}
	
	public void LoadXiaomiSplashScreen()
	{
		Log.Debug("Load Xiaomi Splash Screen");
		CurrentLevel = null;
		LoadScene(XIAOMI_SPLASH);
	}

	public void LoadChooseUserScreen()
	{
		Log.Debug("Load Choose User Screen");
		CurrentLevel = null;
		LoadScene(CHOOSE_USER);
	}

	public void LoadXboxOneEngagementScreen()
	{
		Log.Debug("Load Xbox One Engagement Screen");
		CurrentLevel = null;
		LoadScene(XBOX_ONE_ENGAGEMENT);
	}

	/// <summary>
	/// Flushes any pending save before the synchronous switch, so progress is written at every
	/// loading screen.
	/// </summary>
	public void LoadLoading()
	{	
		Log.Debug("Load Loading");
 		CurrentLevel = null;
		Save(true);
 		LoadScene(LOAD);
	}

	/// <summary>
	/// Like LoadMenu, this routes through the loading scene with the credits as the scene target.
	/// </summary>
	public void LoadCredits()
	{
		Log.Debug("Load Credits");
		CurrentLevel = null;
		TargetLevel = null;
 		TargetScene = CREDITS;
 		LoadLoading();
	}

	/// <summary>
	/// Returns false outside a level, with no warning on the credits scene. The order matters: the
	/// state is set and the collection updated before CheckAchievements reads IsComplete, and the
	/// save is only marked dirty.
	/// </summary>
	public bool MarkAsComplete()
	{
		if (CurrentLevel == null)
		{
			if (!IsCredits)
			{
				Debug.LogWarning("Attempting to run MarkAsComplete in a scene which isn't a level nor a cutscene.");
			}
			return false;
		}
		Flurry.LogLevelEndEvent(LevelEndReason.Complete);
		CurrentLevel.State = Level.LevelState.Complete;
		GameLevelCollection.Update();
		CheckAchievements();
		UpdateProgressStat();
		Save();
		return true;
	}

	void UpdateProgressStat()
	{
	}

	/// <summary>
	/// The achievement checks use fixed world and level IDs from the generated table, so a change
	/// to that table must be matched here.
	/// </summary>
	void CheckAchievements()
	{
		if (CurrentLevel.WorldID == 0 && CurrentLevel.ID == 2) // World 1, Level 3
		{
			AchievementManager.Instance.ActivateAchievement(AchievementType.UnderstandingTheBasics, null);
		}
		
		if (CurrentLevel.WorldID == 0 && CurrentLevel.ID == 14) // World 1, Level 15
		{
			AchievementManager.Instance.ActivateAchievement(AchievementType.DeeperIntoTheDream, null);
		}
		
		if (CurrentLevel.WorldID == 1 && CurrentLevel.ID == 14) // World 2, Level 15
		{
			AchievementManager.Instance.ActivateAchievement(AchievementType.BackToBed, null);
			AchievementUnlocker.CheckSpeedrun();
		}
		
		// This flag lives only in memory, so after a restart the first hard-world completion
		// activates OpenSesame again.
		if (!openSesameAchievementUnlocked)
		{
			if (CurrentLevel.WorldID == 2 || CurrentLevel.WorldID == 3) // Any Hard level
			{
				openSesameAchievementUnlocked = true;
				AchievementManager.Instance.ActivateAchievement(AchievementType.OpenSesame, null);
			}
		}
		
		if (CurrentLevel.WorldID == 0 && CurrentLevel.ID == 7) // World 1, Level 8
		{
			AchievementUnlocker.CheckConservingYourResourcesAchievement();
		}
		
		if (CurrentLevel.WorldID == 1 && CurrentLevel.ID == 7) // World 2, Level 8
		{
			AchievementUnlocker.CheckSmartGuyAchievement();
		}
		
		bool complete = true;
		// GetLevels returns an empty array for a missing world, so the loop finds nothing
		// incomplete and the achievement fires.
		var levels = GetLevels(2);
		foreach (var level in levels)
		{
			if (!level.IsComplete) complete = false;
		}
		if (complete)
		{
			AchievementManager.Instance.ActivateAchievement(AchievementType.HaveWeBeenHereBefore, null);
		}
		
		complete = true;
		levels = GetLevels(3);
		foreach (var level in levels)
		{
			if (!level.IsComplete) complete = false;
		}
		if (complete)
		{
			AchievementManager.Instance.ActivateAchievement(AchievementType.SoMuchEasierTheFirstTime, null);
		}
	}

	/// <summary>
	/// Unlike the parameterless overload, this skips the collection Update, achievements and
	/// analytics. Callers such as UnlockAll call Update themselves.
	/// </summary>
	public bool MarkAsComplete(int worldID, int levelID)
	{
		var level = GetLevel(worldID, levelID);
		if (level == null) return false;
		level.State = Level.LevelState.Complete;
		Save();
		return true;
	}

	public bool IsCredits { get { return Application.loadedLevelName == CREDITS; } }

	public int GetLevelCount(int worldID)
	{
		return GameLevelCollection.GetWorld(worldID).Levels.Length;
	}

	public Level GetLevel(int worldID, int levelID)
	{
		return GameLevelCollection.GetLevel(worldID, levelID);
	}
	
	/// <summary>
	/// An unknown world gives an empty array rather than null, so callers can iterate it directly.
	/// </summary>
	public Level[] GetLevels(int worldID)
	{
		var world = GameLevelCollection.GetWorld(worldID);
		return world != null ? world.Levels : new Level[0];
	}

	public IEnumerable<Level> GetLevels()
	{
		foreach (var world in GameLevelCollection.Worlds)
		{
			foreach (var level in world.Levels)
			{
				yield return level;
			}
		}
	}

	public World[] GetWorlds()
	{
		return GameLevelCollection.Worlds;
	}

	public World GetWorld(int worldID)
	{
		return GameLevelCollection.GetWorld(worldID);
	}

	/// <summary>
	/// An unknown world gives an empty string.
	/// </summary>
	public string GetWorldName(int worldID)
	{
		var world = GameLevelCollection.GetWorld(worldID);
		return world != null ? world.Name : string.Empty;
	}

	/// <summary>
	/// False whenever no level is current, for example during the loading scene or a cutscene,
	/// because CurrentLevel is null then.
	/// </summary>
	public bool IsHard
	{
		get { return CurrentLevel != null && GameLevelCollection.GetWorld(CurrentLevel.WorldID).Hard; }
	}

	enum SceneState
	{
		Scene,
		LoadCutscene,
		CutScene,
		LoadLevel,
		Level,
		LoadScene
	}
}
