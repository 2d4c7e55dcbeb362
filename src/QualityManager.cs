/*
 * Holds the graphics quality settings in a lazily found or created instance that survives scene
 * loads. Awake reads every setting from PlayerPrefs, and SaveSettings writes them back and
 * flushes. Only the anti-aliasing setter applies a value to Unity at once; the other settings are
 * stored for other code to read.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour
{
	public enum AntiAliasingAmount
	{
		Off,
		X2,
		X4,
		X8
	}

	// the render scale on Android
	public enum AndroidResolutionAmount
	{
		Low,
		Medium,
		Full
	}

	private const string ANTI_ALIASING_KEY = "AntiAliasing";
	private const string ANDROID_RESOLUTION_KEY = "AndroidResolution";
	private const string VIGNETTING_KEY = "HighQualityVignetting";
	private const string COLOR_CORRECTION_KEY = "ColorCorrectionCurves";
	private const string BLOOM_KEY = "Bloom";

	private static QualityManager instance;

	private AntiAliasingAmount antiAliasing;

	public AntiAliasingAmount AntiAliasing
	{
		get { return antiAliasing; }
		set
		{
			antiAliasing = value;
			// The sample count is 2 to the enum value: X2 (1) gives 2, X4 gives 4, X8 gives 8, and
			// Off gives 0.
			QualitySettings.antiAliasing = value == AntiAliasingAmount.Off ? 0 : 1 << (int)value;
		}
	}

	public AndroidResolutionAmount AndroidResolution { get; set; }

	public bool HighQualityVignettingEnabled { get; set; }

	public bool ColorCorrectionCurvesEnabled { get; set; }

	public bool Bloom { get; set; }

	/// <summary>
	/// True when any one of the three effects is on.
	/// </summary>
	public bool ImageEffectsEnabled
	{
		get { return HighQualityVignettingEnabled || ColorCorrectionCurvesEnabled || Bloom; }
	}

	private void Awake()
	{
		// Missing keys fall back to anti-aliasing off, full Android resolution and all effects on.
		AntiAliasing = (AntiAliasingAmount)PlayerPrefs.GetInt(ANTI_ALIASING_KEY, (int)AntiAliasingAmount.Off);
		AndroidResolution = (AndroidResolutionAmount)PlayerPrefs.GetInt(ANDROID_RESOLUTION_KEY, (int)AndroidResolutionAmount.Full);
		// Flags are stored as 1 or 0; any other stored value reads as false.
		HighQualityVignettingEnabled = PlayerPrefs.GetInt(VIGNETTING_KEY, 1) == 1;
		ColorCorrectionCurvesEnabled = PlayerPrefs.GetInt(COLOR_CORRECTION_KEY, 1) == 1;
		Bloom = PlayerPrefs.GetInt(BLOOM_KEY, 1) == 1;
	}

	public void SaveSettings()
	{
		PlayerPrefs.SetInt(ANTI_ALIASING_KEY, (int)AntiAliasing);
		PlayerPrefs.SetInt(ANDROID_RESOLUTION_KEY, (int)AndroidResolution);
		PlayerPrefs.SetInt(VIGNETTING_KEY, HighQualityVignettingEnabled ? 1 : 0);
		PlayerPrefs.SetInt(COLOR_CORRECTION_KEY, ColorCorrectionCurvesEnabled ? 1 : 0);
		PlayerPrefs.SetInt(BLOOM_KEY, Bloom ? 1 : 0);
		// Writes the changes to storage now.
		PlayerPrefs.Save();
	}

	public static QualityManager Instance
	{
		get
		{
			EnsureExistence();
			return instance;
		}
	}

	public static void EnsureExistence()
	{
		if (instance != null) return;
		// A manager already in the scene is reused before a new one is created.
		QualityManager manager = FindObjectOfType<QualityManager>();
		if (manager == null)
		{
			GameObject go = new GameObject("QualityManager", typeof(QualityManager));
			manager = go.GetComponent<QualityManager>();
		}
		instance = manager;
		// Keeps the manager across scene loads.
		DontDestroyOnLoad(manager);
	}
}
