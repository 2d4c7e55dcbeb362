/*
 * Plays a fullscreen movie texture with its audio clip, then loads the next level once the video
 * length plus one second has passed or the player skips with Escape, the pause control or a double
 * tap. Start saves the cursor visibility, target frame rate, capture frame rate and vsync, forces
 * 60 fps with vsync off, and OnDestroy puts them back. Any input shows a localized skip hint at
 * full alpha, and Update fades it out after two seconds without input. Only a skip, not a timeout,
 * adds progress to an achievement.
 */
using UnityEngine;

public class CutsceneMoviePlayer : MonoBehaviour {

	public float fadeoutSpeed = 5;
	public string movieName;
	public float videoLength; //Length om the video in seconds.
	public Shader shader;
	public AudioClip audioClip;
	public MovieTexture movieTexture;

	/// <summary>
	/// Real time of the last touch that began; 0 means no touch yet, so a first tap can never count
	/// as a double tap.
	/// </summary>
	private float lastTouch;

	public GUIStyle skiptextStyle;
	private Rect skiptextLocation;

	private Material material;
	private bool locationCalculated = false;
	
	private float textAlpha = 0;
	/// <summary>
	/// Time.time of the last input; the skip hint starts fading once this is more than 2 seconds
	/// old.
	/// </summary>
	private float anykeyTime;
	
	private float startTime;

	private int targetFrameRateBefore;
	private int captureFramerateBefore;
	private int vsyncBefore;
	
	private string skiptext;
	
	private bool showCursor;
	
	// Use this for initialization
	void Start () {
		// Remembered so OnDestroy shows the cursor again only if it was visible before.
		showCursor = Cursor.visible;
		Cursor.visible = false;

		GetComponent <AudioSource> ().clip = audioClip;

		material = new Material(shader);

		targetFrameRateBefore = Application.targetFrameRate;
		captureFramerateBefore = Time.captureFramerate;

		vsyncBefore = QualitySettings.vSyncCount;

		// A capture frame rate makes game time advance 1/60 s per frame whatever the real time, so
		// the Time.time timeout counts frames rather than wall-clock seconds.
		Time.captureFramerate = Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;

		if (movieTexture != null) {
			movieTexture.Play ();
		}
		GetComponent <AudioSource> ().Play ();

		startTime = Time.time;

		// Control modes not listed leave skiptext null.
		switch(ControllerHandler.Instance.ControlMode)
		{
		case ControllerHandler.ControlType.Controller:
			skiptext = LocalizationManager.GetStringResource("PressToSkipJoypad");
		break;
		case ControllerHandler.ControlType.Mouse:
		case ControllerHandler.ControlType.Keyboard:
			skiptext = LocalizationManager.GetStringResource("PressToSkip");
		break;
		case ControllerHandler.ControlType.Touch:
			skiptext = LocalizationManager.GetStringResource("PressToSkipTouch");
		break;
		}
	}
	
	void OnGUI()
	{	
		// Runs once, on the first OnGUI call, to put the hint 15 px from the bottom-right corner;
		// for example a 200x30 text on 1920x1080 gets x = 1705, y = 1035.
		if(!locationCalculated)
		{
			Vector2 textsize = skiptextStyle.CalcSize( new GUIContent( skiptext ));
			skiptextLocation = new Rect( Screen.width-textsize.x - 15, Screen.height-textsize.y - 15, 20, 20 );
			locationCalculated = true;
		}
		
		//Only the first case is for us the rest are ignored
		if (Event.current.type == EventType.Repaint) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), movieTexture, ScaleMode.ScaleToFit);
		}

		GUI.color = GUI.color.ReplaceA(textAlpha);
		
		GUI.Label( skiptextLocation, skiptext, skiptextStyle );
	}
	
	private void Update()
	{
		bool doubleClick= false;
		// A double tap is two touches that begin within 0.2 s of real time, which is used here
		// because game time is tied to the forced frame rate.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began)
			{
				if(lastTouch > 0)
				{
					if(Time.realtimeSinceStartup - lastTouch < 0.2f)
					{
						doubleClick = true;
					}
				}
				lastTouch = Time.realtimeSinceStartup;
			}
		}

		if(textAlpha > 0 && Time.time - anykeyTime > 2)
		{
			fadeSkipText();
		}
		
		// Timeout example: with videoLength 30 the level changes once Time.time is more than 31 s
		// past startTime.
		if(Time.time - startTime > videoLength+1 || Input.GetKey (KeyCode.Escape) || ControllerHandler.GetPause() || doubleClick)
		{
			if(Input.GetKey(KeyCode.Escape) || ControllerHandler.GetPause() || doubleClick)
			{
				AchievementManager.Instance.IncreaseAchievementProgress(AchievementType.NoTimeToExplain, 20);
			}

			SceneManager.Instance.LoadNextLevel();
			// Returning here skips the input check below, so leaving the cutscene does not show
			// the hint again.
			return;
		}
		
		if(Input.anyKey || Input.touchCount > 0 || InControl.InputManager.ActiveDevice.AnyButton)
		{
			textAlpha = 1;
			anykeyTime = Time.time;
		}
	}

	private void fadeSkipText()
	{
		// Moves alpha toward 0 at fadeoutSpeed per second; with the default 5, full alpha is gone
		// in 0.2 s.
		textAlpha = Mathf.MoveTowards(textAlpha,0,fadeoutSpeed*Time.deltaTime);
	}
	
	private void OnDestroy()
	{
		Application.targetFrameRate = targetFrameRateBefore;
		Time.captureFramerate = captureFramerateBefore;
		QualitySettings.vSyncCount = vsyncBefore;
		if(showCursor)
		{
			Cursor.visible = true;
		}
	}
}
