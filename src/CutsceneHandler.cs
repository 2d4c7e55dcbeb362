using UnityEngine;

public class CutsceneHandler : Script
{
	private ScenePart[] sceneParts;
	private Camera mainCamera;
	public ScenePart currentTarget;
	public ScenePart previousTarget;
	public float fadeoutSpeed = 5;
	public GUIStyle skiptextStyle;
	public Texture workInProgressTexture;
	public bool showWorkInProgressText = true;
	private Rect skiptextLocation;
	public Rect workInProgressLocation;
	private int targetInt;
	private float startTime;
	private float startVolume;
	private GUITexture blackTexture;
	private bool isPC = true;
	private bool locationCalculated;
	private float textAlpha;
	private float anykeyTime;
	private bool skipAllowed;

	void Awake()
	{
		sceneParts = GetComponentsInChildren<ScenePart>();
		foreach(ScenePart part in sceneParts)
		{
			part.gameObject.SetActive(false);
		}

		mainCamera = Camera.main;
		blackTexture = GetComponent<GUITexture>();
		// The screen starts fully black until a FadeScreenIn part reveals it.
		blackTexture.color = blackTexture.color.ReplaceA(1f);
		targetInt = 1;
		// Needs at least two ScenePart children, each with a Camera whose size is read.
		previousTarget = sceneParts[0];
		currentTarget = sceneParts[targetInt];

		mainCamera.orthographicSize = previousTarget.GetComponent<Camera>().orthographicSize;
		mainCamera.transform.position = previousTarget.transform.position;

		startTime = Time.time;
		// Audio starts muted; the remembered volume is the ceiling for sound fades.
		startVolume = Audio.volume;
		Audio.volume = 0;

		workInProgressLocation = new Rect(0f, 0.45f, 500f, 500f);
	}

	void Update()
	{
		if(textAlpha == 0f)
		{
			skipAllowed = false;
		}

		// Checked before the input below sets skipAllowed, so the first tap only shows the text
		// and a second tap while it is visible skips.
		if(Input.GetKey(KeyCode.Escape) || (skipAllowed && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began))
		{
			SceneManager.Instance.LoadNextLevel();
			return;
		}
		else if (textAlpha > 0 && Time.time - anykeyTime > 2f)
		{
			fadeSkipText();
		}

		if (Input.touchCount > 0 || (isPC && Input.anyKey))
		{
			textAlpha = 1.0f;
			anykeyTime = Time.time;
			skipAllowed = true;
		}

		// A timeToNext of 0 moves on at once. Fade types come from the previous part, the curve
		// from the current one.
		var t = previousTarget.timeToNext == 0f ? 1 : (Time.time - startTime)/previousTarget.timeToNext;
		if (previousTarget.types != null)
		{
			for (int j=0; j<previousTarget.types.Length; j++)
			{
				switch (previousTarget.types[j])
				{
					case FadeType.FadeScreenIn:
						blackTexture.color = blackTexture.color.ReplaceA(
							Interpolate.Get(1f, 0f, t, currentTarget.interpolationToNext));
						break;
					case FadeType.FadeScreenOut:
						blackTexture.color = blackTexture.color.ReplaceA(
							Interpolate.Get(0f, 1f, t, currentTarget.interpolationToNext));
						break;
					case FadeType.FadeSoundIn:
						Audio.volume = Interpolate.Get(0, startVolume, t, currentTarget.interpolationToNext);
						break;
					case FadeType.FadeSoundOut:
						Audio.volume = Interpolate.Get(startVolume, 0, t, currentTarget.interpolationToNext);
						break;
					case FadeType.Movement:
						mainCamera.transform.position = Interpolate.Get(previousTarget.transform.position,
							currentTarget.transform.position, t, currentTarget.interpolationToNext);

						mainCamera.orthographicSize = Interpolate.Get(previousTarget.GetComponent<Camera>().orthographicSize,
							currentTarget.GetComponent<Camera>().orthographicSize, t, currentTarget.interpolationToNext);
						break;
				}
			}
		}

		if (t >= 1)
		{
			targetInt++;

			if (targetInt >= sceneParts.Length)
			{
				SceneManager.Instance.LoadNextLevel();
				return;
			}
			previousTarget = sceneParts[targetInt - 1];
			currentTarget = sceneParts[targetInt];
			startTime = Time.time;
		}
	}

	void OnGUI()
	{
		string skiptext = isPC ? "Press ESC to skip" : "Tap again to skip";

		if (!locationCalculated)
		{
			var textSize = skiptextStyle.CalcSize(new GUIContent(skiptext));
			skiptextLocation = new Rect(Screen.width - textSize.x - 15f, Screen.height - textSize.y - 15f, 20, 20);
			locationCalculated = true;
		}

		// Alpha is restored so later GUI draws unfaded.
		GUI.color = GUI.color.ReplaceA(textAlpha);
		GUI.Label(skiptextLocation, skiptext, skiptextStyle);
		GUI.color = GUI.color.ReplaceA(1f);

		if (showWorkInProgressText)
		{
			GUI.DrawTexture(workInProgressLocation, workInProgressTexture);
		}
	}

	void fadeSkipText()
	{
		// Starting 2 s after the last input, text at alpha 1 fades out in 0.2 s with fadeoutSpeed
		// 5.
		textAlpha = Mathf.MoveTowards(textAlpha, 0f, fadeoutSpeed * Time.deltaTime);
	}
}
