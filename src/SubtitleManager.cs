/*
 * A lazily created singleton that writes caption text into a top and a center Text element. The
 * static show and hide calls go through Instance, which reuses a manager found in the scene or
 * instantiates the Resources prefab. Start settles duplicates so that the first manager is kept.
 */
using UnityEngine;



using UnityEngine.UI;

public class SubtitleManager : MonoBehaviour
{
  public Text topText;
  public Text centerText;

  static SubtitleManager instance = null;

  static SubtitleManager Instance {
    get {
      EnsureExistence();
      return instance;
    }
  }

  static void EnsureExistence()
  {
    if (instance != null)
    {
      return;
    }

    SubtitleManager subtitleManager = FindObjectOfType<SubtitleManager>();
    if (subtitleManager == null)
    {
      // The prefab must carry this component with both Text fields assigned, since the show and
      // hide calls write to them directly.
      GameObject newManager = Instantiate(Resources.Load<GameObject>("Managers/SubtitleManager"));
      subtitleManager = newManager.GetComponent<SubtitleManager>();
    }

    instance = subtitleManager;
    subtitleManager.Initialize();
  }

  void Start()
  {
    // If there is no instance, this one will become the instance
    if (instance == null)
    {
      instance = this;
      Initialize();
    }
    else if (instance != this)
    {
      Debug.LogWarning("Multiple Subtitle Managers in scene.");
      // Only the component is destroyed; its GameObject and Text elements stay in the scene.
      Destroy(this);
    }
  }

  void Initialize()
  {

  }
 
  public static void ShowTopSubtitle(string text)
  {
    Instance.ShowTopSubtitleInternal(text);
  }
 
  public static void ShowCenterSubtitle(string text)
  {
    Instance.ShowCenterSubtitleInternal(text);
  }
 
  public static void HideSubtitles()
  {
    Instance.HideSubtitlesInternal();
  }

  void ShowCenterSubtitleInternal(string text)
  {
    centerText.text = text;
  }
 
  void ShowTopSubtitleInternal(string text)
  {
    topText.text = text;
  }
 
  void HideSubtitlesInternal()
  {
    // Hiding clears both lines to empty text and leaves the Text objects enabled.
    topText.text = string.Empty;
    centerText.text = string.Empty;
  }
}
