/*
 * Sets global startup state: the screen never sleeps, shaders are warmed, quality management
 * exists, achievements are connected, the virtual joystick is off, sound follows the saved setting
 * and the cursor is hidden. After waitFrames frames it loads the splash screen.
 */
using UnityEngine;

public class InitializeGame : MonoBehaviour {
	private const float DEFAULT_STEAM_INIT_DELAY = 0.0f;
	
	public static string VIRTUAL_CONTROLLER_KEY = "VirtualController";
	public static string AUDIO_KEY = "Audio";
	
	public int waitFrames;
	private int frame = 0;

	void Start () {
		frame = 0;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Shader.WarmupAllShaders();
		QualityManager.EnsureExistence();
		// Initialize Steamworks
		AchievementManager.Instance.ConnectUser();
		// never use virtual joystick -- no platform uses it anymore.
		ControllerHandler.useVirtualJoystick = false;
		// Audio defaults to true when nothing is stored, so ToggleSound runs only for a saved
		// false.
		bool audio = PersistenceManager.Configuration.GetBool(AUDIO_KEY, true);
		if (!audio) {
			AudioManager.ToggleSound ();
		}
		
		Cursor.visible = false;		
	}
	
	void Update(){
		frame ++;
		
		// Once frame reaches waitFrames and either check passes, the load is requested on every
		// Update that follows.
		if((frame >= waitFrames && SteamReady()) || (frame >= waitFrames && SkipPressed())){
			SceneManager.Instance.LoadSplashScreen();
		}
	}
	
	private bool IsAndroidTV() {
		return false;
	}
	
	private bool SkipPressed(){
		return Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Space) || 
			ControllerHandler.GetPause() || ControllerHandler.GetBack();
	}
	
	private bool SteamReady(){
		return true;
	}
}
