using UnityEngine;

// Displays the moviescript
public class SplashScreen : MonoBehaviour{
	public Shader shader;
	
	public MovieTexture movieTexture;
	
	public AudioClip audioClip;
	
	public float videoLength;
	
	private int targetFrameRateBefore;
	private int captureFramerateBefore;
	private int vsyncBefore;
	
	private float startTime;
	
	private void Start()
	{
		// set the audio clip to the chosen audio clip
		GetComponent<AudioSource>().clip = audioClip;
		
		// store the before state
		targetFrameRateBefore = Application.targetFrameRate;
		captureFramerateBefore = Time.captureFramerate;
		vsyncBefore = QualitySettings.vSyncCount;
		
		// set the framerate to 60 fps
		Time.captureFramerate = Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;
		
		// play the movie and the audio clip
		if(movieTexture!=null){
			movieTexture.Play();
		}else{
			SceneManager.Instance.LoadMenu();
		}
		GetComponent<AudioSource>().Play();
		
		startTime = Time.time;
	}
	
	private void OnGUI()
	{
		// take the max width available
		if (Event.current.type.Equals(EventType.Repaint))
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), movieTexture, ScaleMode.ScaleToFit);
	}
	
	private void Update()
	{
		if(Time.time-startTime > videoLength + 1 || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Space) || ControllerHandler.GetPause() || ControllerHandler.GetBack()){
			SceneManager.Instance.LoadControllerScreen();
		}
	}
	
	// Reset framerate to what it was before the level
	private void OnDestroy()
	{
		Application.targetFrameRate = targetFrameRateBefore;
		Time.captureFramerate = captureFramerateBefore;
		QualitySettings.vSyncCount = vsyncBefore;
	}
}
