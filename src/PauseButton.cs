/*
 * Toggles the in-game pause menu from controller input and when the app loses focus. The IsPaused
 * setter is the one place that updates the menu, the pause button image and TimeManager.MenuPause
 * together, and it does nothing when the value is unchanged. Update toggles only while the world
 * is Playing or ShortPause and the virtual controller menu is not showing.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;


public class PauseButton : MonoBehaviour
{
  #region Public Members

  public ToggleImage standardPauseToggleImage;
  public GameObject fireTVPause;

  public IngameMenu ingameMenu;

  public bool IsPaused {
    get { return isPaused; }
    set { 
      // The equality guard keeps repeated sets of the same value from re-running the menu, image
      // and time-scale side effects.
      if (isPaused != value)
      {
        isPaused = value;

        ingameMenu.MenuShown = isPaused;

        SetGuiPaused(isPaused);
        TimeManager.MenuPause = value;
      }
    }
  }

  #endregion Public Members

  #region Private Members

  IngameControllerMenu ingameControllerMenu;

  bool isPaused;

  #endregion Private Members

  #region Core Methods

  void Awake()
  {
    if (GlobalVariables.isAndroidTV || GlobalVariables.IsAppleTV)
    {
      // On Android TV and Apple TV the pause image is shown only while paused. It starts hidden
      // because isPaused begins false.
      standardPauseToggleImage.gameObject.SetActive(isPaused);
    }

    // Can be null when no IngameControllerMenu exists in the scene, and Update checks for that.
    ingameControllerMenu = FindObjectOfType<IngameControllerMenu>();
  }

  public void Update()
  {
    switch(WorldState.CurrentState)
    {
      case WorldState.State.ShortPause:
      case WorldState.State.Playing:
      {
        // Don't allow the main game menu to turn on / off while the virtual controller menu is up.
        if (ingameControllerMenu != null && ingameControllerMenu.ShowMenu)
        {
          return;
        }

        if (ControllerHandler.GetPause())
        {
          IsPaused = !IsPaused;
        }
      }
        break;
        
      default:
        // Do Nothing
      break;
    }
  }

  void SetGuiPaused(bool isPaused)
  {
    if (GlobalVariables.isAndroidTV || GlobalVariables.IsAppleTV)
    {
        standardPauseToggleImage.gameObject.SetActive(isPaused);
    }

    standardPauseToggleImage.On = isPaused;
  }

  #endregion Core Methods

  #region Messages

  void OnApplicationFocus(bool hasFocus)
  {
    if (!hasFocus && IsUnFocusPausable)
    {
      // Explicit pause button so that the pause screen remains once we reactivate focus.
      IsPaused = true;
    }
  }

  bool IsUnFocusPausable {
    get {
      // Focus loss pauses outside the credits only while Playing or ShortPause. During the credits
      // it pauses in any state except FadeIn.
      return (!SceneManager.Instance.IsCredits && (WorldState.CurrentState == WorldState.State.Playing || WorldState.CurrentState == WorldState.State.ShortPause)) || 
             (SceneManager.Instance.IsCredits && WorldState.CurrentState != WorldState.State.FadeIn);
    }
  }

  #endregion Messages
  
}
