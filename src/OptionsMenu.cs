/*
 * Builds an options screen from prefabs, with one row for each entry of the setting list, and
 * fills each row with localized labels and value strings. On save it writes the chosen values to
 * the quality, screen, controller and language managers. Awake caches resolutions and languages,
 * creates the rows and sets everything to alpha zero; the Start coroutine then deactivates the
 * object. FadeIn reloads the current values from the system and fades in, while each way out fades
 * to zero first and only then runs the queued action that switches menus and, on the save path,
 * applies settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    /// <summary>
    /// Indexed by the integer value of Setting, not by row position, so its eleven entries must
    /// stay in the enum's declaration order; for example Setting.Resolution (3) and
    /// MobileResolution (4) both read "MenuResolution".
    /// </summary>
    private static readonly string[] SETTING_LABELS =
    {
        "MenuAntialiasing",
        "MenuAntialiasing", // This is to restart AA. (But was added last since its between FXAA and ImageEffects in the menu.)
        "MenuImageEffects",
        "MenuResolution",
        "MenuResolution",
        "MenuFullScreen",
        "MenuVSync",
        "MenuVirtualController",
        "MenuControls",
        "MenuLanguage",
        "MenuHelp"
    };

    /// <summary>
    /// These static arrays are rebuilt by each Awake. resolutions holds "widthxheight" strings in
    /// the same order as screenResolutions, so the index selected in a row picks the Resolution
    /// struct at that index on save.
    /// </summary>
    private static Resolution[] screenResolutions;

    private static string[] resolutions;

    private static string[] languages;

    /// <summary>
    /// Like SETTING_LABELS, indexed by Setting value: entry 3 holds the resolution strings and
    /// entry 9 the language names.
    /// </summary>
    private static string[][] settingValues;

    /// <summary>
    /// Row order for this instance: settings[i] describes optionsSettings[i], and LoadSettings,
    /// SaveSettings and GetFullScreen all rely on that pairing.
    /// </summary>
    private Setting[] settings;

    /// <summary>
    /// Order in which SetImageEffectsEnabled toggles the effects; a single ImageEffects choice
    /// switches all three together.
    /// </summary>
    private OptionsMenu.ImageEffect[] IMAGE_EFFECTS =
    {
        ImageEffect.Vignette,
        ImageEffect.Bloom,
        ImageEffect.ColorCorrectionCurves
    };

    public MainMenuGUI mainMenu;

    public IngameControllerMenu controllerMenu;

    /// <summary>
    /// Seconds for a full fade between alpha 0 and 1; HandleFade divides by this value.
    /// </summary>
    public float fadeTime;

    public GameObject optionsSettingPrefab;
    public GameObject optionsButtonPrefab;
    public GameObject subTextPrefab;

    private Option[] optionsSettings;

    private Transform optionsFields;

    private LinkedList<Fadeable> fadeables;

    private float currentAlpha;
    private float targetAlpha;
    private bool isFading;
    /// <summary>
    /// Queued by FadeOut and run once when alpha reaches zero; while it is non-null, further
    /// FadeOut calls are ignored.
    /// </summary>
    private Action fadeAction;

    private Button okButton;
    private Button backButton;

    private GameObject languageObject;

    /// <summary>
    /// Rows appear in this order. Language must stay first because AddOptions takes its value
    /// button as the default selection. Settings left out here (RestartAntialiasing,
    /// MobileResolution, VirtualController, Help) get no row.
    /// </summary>
    private static Setting[] GetSettings()
    {
        return new[]
        {
            Setting.Language,
            Setting.ImageEffects,
            Setting.Antialiasing,
            Setting.Resolution,
            Setting.FullScreen,
            Setting.VerticalSync,
            Setting.ShowControls
        };
    }

    private enum Setting
    {
        Antialiasing,
        RestartAntialiasing,
        ImageEffects,
        Resolution,
        MobileResolution,
        FullScreen,
        VerticalSync,
        VirtualController,
        ShowControls,
        Language,
        Help
    }

    private enum ImageEffect
    {
        Vignette,
        ColorCorrectionCurves,
        Bloom
    }

    private void Awake()
    {
        settings = GetSettings();
        languages = GetLanguages();

        screenResolutions = Screen.resolutions;
        resolutions = GetResolutions(screenResolutions);

        var optionsTransform = GetComponent<Transform>();

        // Subscribed here and removed in OnDestroy, so labels are refreshed even while the menu is
        // inactive.
        LocalizationManager.OnLanguageChanged += LanguageChanged;

        optionsFields = optionsTransform.FindChildByName("Options Fields");

        okButton = optionsTransform.FindChildByName("OKButton").GetComponent<Button>();
        backButton = optionsTransform.FindChildByName("BackButton").GetComponent<Button>();

        // Value lists must exist before SetOptionsText assigns them, and the rows must exist
        // before fadeables are collected, so that the instantiated rows' Text and Image components
        // fade with the rest.
        SetSettingsValues();
        AddOptions();
        SetOptionsText();

        SetFadeables();

        // Starts fully transparent; FadeIn brings it back to full alpha.
        SetAlpha(0.0f);
    }

    /// <summary>
    /// Rebuilds value strings and labels in the new language. The languages array comes only from
    /// Awake and is reused as is, and the int argument is not read.
    /// </summary>
    private void LanguageChanged(int obj)
    {
        SetSettingsValues();
        SetOptionsText();
    }

    private System.Collections.IEnumerator Start()
    {
        // Postpone deactivating this menu until the Awake method has run.
        // We want Awake to run so the script can initialize,
        // and we want the menu to be deactivated because we don't want to show it right away.
        yield return new WaitForEndOfFrame();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Collects only the Text and Image components present under this object at call time;
    /// components added later are not faded.
    /// </summary>
    private void SetFadeables()
    {
        fadeables = new LinkedList<Fadeable>();

        foreach (var txt in GetComponentsInChildren<Text>())
        {
            fadeables.AddLast(new Fadeable(txt));
        }

        foreach (var img in GetComponentsInChildren<Image>())
        {
            fadeables.AddLast(new Fadeable(img));
        }
    }

    /// <summary>
    /// Applies the alpha to every collected element and records it as the starting point of the
    /// next fade step.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        foreach (var fadeable in fadeables)
        {
            fadeable.SetAlpha(alpha);
        }

        currentAlpha = alpha;
    }

    private void AddOptions()
    {
        var allSettings = GetSettings();
        optionsSettings = new Option[allSettings.Length];

        for (var i = 0; i < allSettings.Length; i++)
        {
            optionsSettings[i] = CreateSetting(allSettings[i]);
        }

        // Make sure the buttons right under the the last setting option jumps to them when pressing down
        if (optionsSettings.Length > 0)
        {
            // OK and Back get explicit navigation: Up goes to the last row, and Left/Right move
            // between the two buttons.
            var lastOption = optionsSettings[optionsSettings.Length - 1].Selectable;
            okButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnLeft = backButton,
                selectOnUp = lastOption
            };
            backButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnRight = okButton,
                selectOnUp = lastOption
            };
        }

        // Note: Update() relies on this being the language setting.
        languageObject = optionsSettings[0].transform.FindChildByName("ValueButton").gameObject;
    }

    /// <summary>
    /// Builds the value lists per Setting value. Localized strings are fetched again on each call,
    /// which is how LanguageChanged refreshes "Off"/"On" and the button captions.
    /// </summary>
    private void SetSettingsValues()
    {
        var offOn = GetOffOn();
        var antiAliasing = GetAntiAliasing();
        var lowMediumFull = GetLowMediumFull();

        settingValues = new[]
        {
            antiAliasing,
            antiAliasing,
            offOn,
            resolutions,
            lowMediumFull,
            offOn,
            offOn,
            offOn,
            new[] {LocalizationManager.GetStringResource("MenuShowControls")},
            languages,
            new[] {LocalizationManager.GetStringResource("MenuHelpMenu")}
        };
    }

    /// <summary>
    /// Row i takes its label and values from the Setting at position i of GetSettings, looked up by
    /// enum value. For example, row 1 is ImageEffects (2), so it gets "MenuImageEffects" and the
    /// off/on pair.
    /// </summary>
    private void SetOptionsText()
    {
        for (var i = 0; i < optionsSettings.Length; i++)
        {
            var setting = GetSettings()[i];
            var settingIndex = (int) setting;
            var optionsSetting = optionsSettings[i];

            optionsSetting.Label = LocalizationManager.GetStringResource(SETTING_LABELS[settingIndex]);

            // Only RestartAntialiasing currently has a sub-label
            if (setting == Setting.RestartAntialiasing)
            {
                optionsSetting.SubLabel = LocalizationManager.GetStringResource("MenuAAWarning");
            }

            optionsSetting.Values = settingValues[settingIndex];
        }
    }

    /// <summary>
    /// ShowControls and Help become plain buttons with a click callback; every other setting
    /// becomes a selector row whose initial selection comes from LoadSetting.
    /// </summary>
    private Option CreateSetting(Setting setting)
    {
        switch (setting)
        {
            case Setting.ShowControls:
            case Setting.Help:
                return CreateOptionsButton(setting);
            default:
                return CreateOptionsSetting(setting);
        }
    }

    private OptionsButton CreateOptionsButton(Setting setting)
    {
        var obj = Instantiate(optionsButtonPrefab);
        // Passing false keeps the prefab's local layout values instead of its world position, and
        // the new row is appended after the rows created before it.
        obj.GetComponent<Transform>().SetParent(optionsFields, false);

        var option = obj.GetComponent<OptionsButton>();

        if (setting == Setting.ShowControls)
        {
            option.Event = ShowControlsEvent;
        }
        else if (setting == Setting.Help)
        {
            option.Event = ShowHelpEvent;
        }

        return option;
    }

    private OptionsSetting CreateOptionsSetting(Setting setting)
    {
        var obj = Instantiate(optionsSettingPrefab);
        obj.GetComponent<Transform>().SetParent(optionsFields, false);

        var option = obj.GetComponent<OptionsSetting>();
        option.Selection = LoadSetting(setting);

        return option;
    }

    public void FadeIn()
    {
        // Re-reads the current system values, so edits discarded on an earlier exit do not remain
        // in the rows.
        LoadSettings();
        SetAlpha(0.0f);
        gameObject.SetActive(true);
        targetAlpha = 1.0f;
        isFading = true;
    }

    /// <summary>
    /// Leaves without saving; the rows keep their edits until the next FadeIn reloads them.
    /// </summary>
    public void MainMenuEvent()
    {
        FadeOut(MainMenuAndDeactivate);
    }

    public void MainMenuSaveEvent()
    {
        FadeOut(MainMenuSaveAndDeactivate);
    }

    public void ShowControlsEvent()
    {
        if (mainMenu != null)
        {
            mainMenu.ButtonSound();
        }

        FadeOut(ShowControlsAndDeactivate);
    }

    public void ShowHelpEvent()
    {
        if (mainMenu != null)
        {
            mainMenu.ButtonSound();
        }
    }

    /// <summary>
    /// Ignored while an earlier exit is still pending, so repeated Back presses during a fade queue
    /// only one action.
    /// </summary>
    private void FadeOut(Action action)
    {
        if (fadeAction != null) return;
        targetAlpha = 0.0f;
        fadeAction = action;
        isFading = true;
    }

    private void ShowControlsAndDeactivate()
    {
        Deactivate();
        controllerMenu.FadeIn();
    }

    private void MainMenuAndDeactivate()
    {
        Deactivate();
        mainMenu.FadeIn();
    }

    private void MainMenuSaveAndDeactivate()
    {
        // The main menu is faded in before the settings are written.
        MainMenuAndDeactivate();
        SaveSettings();
    }

    private void Deactivate()
    {
        EventSystem.current.SetSelectedGameObject(null);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // In controller or keyboard mode, a lost selection is cleared and then set to the language
        // value button so that directional input has a focused element.
        if (ControllerHandler.Instance.ControlMode == ControllerHandler.ControlType.Controller ||
            ControllerHandler.Instance.ControlMode == ControllerHandler.ControlType.Keyboard)
        {
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(languageObject);
            }
        }

        // It's either ESC in normal keyboards or the menu button ("Back") in all other cases.
        if (Input.GetKeyDown(KeyCode.Escape) || ControllerHandler.Instance.Back
            || GlobalVariables.IsAppleTV && ControllerHandler.Instance.Pause)
        {
            MainMenuEvent();
        }

        HandleFade();
    }

    private void HandleFade()
    {
        if (isFading)
        {
            // MoveTowards advances by 1/fadeTime per second and never overshoots; with fadeTime
            // 0.5 at 60 fps, alpha changes by about 0.033 per frame and arrives after about 30
            // frames. It returns the target exactly once within one step, so the equality test
            // ends the fade.
            var alpha = Mathf.MoveTowards(currentAlpha, targetAlpha, 1.0f / fadeTime * Time.deltaTime);
            SetAlpha(alpha);
            isFading = !(currentAlpha == targetAlpha);

            if (!isFading && fadeAction != null)
            {
                // The action runs before fadeAction is cleared, so a FadeOut called from inside it
                // is ignored.
                fadeAction();
                fadeAction = null;
            }
        }
    }

    /// <summary>
    /// Each entry becomes, for example, "1920x1080". Sizes listed more than once for different
    /// refresh rates stay as separate entries.
    /// </summary>
    private static string[] GetResolutions(Resolution[] resolutions)
    {
        var screenResolutions = new string[resolutions.Length];

        for (var i = 0; i < resolutions.Length; i++)
        {
            screenResolutions[i] = string.Format("{0}x{1}",resolutions[i].width, resolutions[i].height);
        }

        return screenResolutions;
    }

    private static string[] GetLowMediumFull()
    {
        return new[]
        {
            LocalizationManager.GetStringResource("Low"),
            LocalizationManager.GetStringResource("Medium"),
            LocalizationManager.GetStringResource("Full")
        };
    }

    private static string[] GetOffOn()
    {
        return new[]
        {
            LocalizationManager.GetStringResource("Off"),
            LocalizationManager.GetStringResource("On"),
        };
    }

    /// <summary>
    /// One localized name for each language index, taken from the "Language" resource.
    /// </summary>
    private static string[] GetLanguages()
    {
        var languages = new string[LocalizationManager.LanguageCount];

        for (var i = 0; i < languages.Length; i++)
        {
            languages[i] = LocalizationManager.GetStringResource("Language", i);
        }

        return languages;
    }

    /// <summary>
    /// A position here is cast to AntiAliasingAmount on save, so the list order follows that enum's
    /// values.
    /// </summary>
    private static string[] GetAntiAliasing()
    {
        return new[]
        {
            LocalizationManager.GetStringResource("Off"),
            "x2",
            "x4",
            "x8"
        };
    }

    /// <summary>
    /// Applies each row's selection by position, then persists the quality settings and the
    /// configuration. FullScreen has no case of its own; the Resolution case reads its row through
    /// GetFullScreen.
    /// </summary>
    private void SaveSettings()
    {
        for (var i = 0; i < settings.Length; i++)
        {
            SaveSetting(settings[i], optionsSettings[i].Selection);
        }

        QualityManager.Instance.SaveSettings();
        PersistenceManager.Configuration.Save();
    }

    private void SaveSetting(Setting setting, int selected)
    {
        switch (setting)
        {
            case Setting.Antialiasing:
            case Setting.RestartAntialiasing:
                QualityManager.Instance.AntiAliasing = (QualityManager.AntiAliasingAmount)selected;
                break;
            case Setting.ImageEffects:
                SetImageEffectsEnabled(selected > 0);
                break;
            case Setting.Resolution:
                // Indexes screenResolutions, which matches the displayed list by position.
                var resolution = screenResolutions[selected];
                var isFullscreen = GetFullScreen();
                Screen.SetResolution(
                    resolution.width, resolution.height,
                    isFullscreen
                );
                break;
            case Setting.MobileResolution:
                QualityManager.Instance.AndroidResolution = (QualityManager.AndroidResolutionAmount)selected;
                break;
            case Setting.VerticalSync:
                // The off/on index is written directly, so Off gives a vSyncCount of 0 and On
                // gives 1.
                QualitySettings.vSyncCount = selected;
                break;
            case Setting.VirtualController:
                ControllerHandler.useVirtualJoystick = selected > 0;
                break;
            case Setting.Language:
                LocalizationManager.Language = selected;
                break;
        }
    }

    private bool GetFullScreen()
    {
        // Falls back to the current screen mode when no FullScreen row exists.
        var fullScreenIndex = Array.IndexOf(settings, Setting.FullScreen);

        if (fullScreenIndex < 0)
        {
            return Screen.fullScreen;
        }

        return optionsSettings[fullScreenIndex].Selection > 0;
    }

    private void SetImageEffectsEnabled(bool enabled)
    {
        for (var i = 0; i < IMAGE_EFFECTS.Length; i++)
        {
            SetImageEffectEnabled(IMAGE_EFFECTS[i], enabled);
        }
    }

    private void SetImageEffectEnabled(ImageEffect effect, bool enabled)
    {
        switch (effect)
        {
            case ImageEffect.Vignette:
                QualityManager.Instance.HighQualityVignettingEnabled = enabled;
                break;
            case ImageEffect.ColorCorrectionCurves:
                QualityManager.Instance.ColorCorrectionCurvesEnabled = enabled;
                break;
            case ImageEffect.Bloom:
                QualityManager.Instance.Bloom = enabled;
                break;
        }
    }

    private void LoadSettings()
    {
        for (var i = 0; i < optionsSettings.Length; i++)
        {
            optionsSettings[i].Selection = LoadSetting(settings[i]);
        }
    }

    /// <summary>
    /// Returns the row index for the current system value; settings without a case, such as
    /// ShowControls and Help, return 0.
    /// </summary>
    private int LoadSetting(Setting setting)
    {
        switch (setting)
        {
            case Setting.Antialiasing:
            case Setting.RestartAntialiasing:
                return (int)QualityManager.Instance.AntiAliasing;
            case Setting.ImageEffects:
                return QualityManager.Instance.ImageEffectsEnabled ? 1 : 0;
            case Setting.Resolution:
                var screenResolution = new Resolution()
                {
                    refreshRate = Screen.currentResolution.refreshRate,
                    width = Screen.width,
                    height = Screen.height
                };
                // Matches on width and height only. When the current size is not in the list,
                // IndexOf returns -1, which is clamped to 0, so the first entry is shown.
                return Mathf.Clamp(IndexOf(screenResolutions, screenResolution), 0, Int32.MaxValue);
            case Setting.MobileResolution:
                return (int)QualityManager.Instance.AndroidResolution;
            case Setting.FullScreen:
                return Screen.fullScreen ? 1 : 0;
            case Setting.VerticalSync:
                // A vSyncCount of 2 shows as On (1), and saving then writes 1.
                return Mathf.Clamp(QualitySettings.vSyncCount, 0, 1);
            case Setting.VirtualController:
                return ControllerHandler.useVirtualJoystick ? 1 : 0;
            case Setting.Language:
                return LocalizationManager.Language;
        }

        return 0;
    }

    Int32 IndexOf(Resolution[] resolutions, Resolution resolution)
    {
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (resolutions[i].width == resolution.width && resolutions[i].height == resolution.height)
            {
                return i;
            }
        }
        return -1;
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLanguageChanged -= LanguageChanged;
    }

    /// <summary>
    /// Wraps a Text or an Image and changes only its alpha. Transform comes from whichever one is
    /// non-null, and from the image when both are given.
    /// </summary>
    private class Fadeable
    {
        public Fadeable(Text text)
            : this(text, null)
        {
        }

        public Fadeable(Image image)
            : this(null, image)
        {
        }

        public Fadeable(Text text, Image image)
        {
            this.text = text;
            this.image = image;

            if (text != null)
            {
                Transform = text.transform;
            }

            if (image != null)
            {
                Transform = image.transform;
            }
        }

        public Transform Transform { get; private set; }

        public void SetAlpha(float alpha)
        {
            if (text != null)
            {
                text.color = text.color.ReplaceA(alpha);
            }

            if (image != null)
            {
                image.color = image.color.ReplaceA(alpha);
            }
        }

        private Text text;
        private Image image;
    }
}
