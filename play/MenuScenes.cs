// The main menu scene: the eye that follows the mouse, the menu with its world and level selection, the main buttons
// and the options menu, wired as the scene file wires them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the main menu scene, setting by field each reference the menu scripts use to reach
    /// one another; LevelSelect and Options fill in the larger parts.
    /// </summary>
    static void BuildMainMenu()
    {
        var camera = MainCamera();
        camera.orthographic = true;
        camera.transform.position = new Vector3(0f, 1.32f, -10f);
        // UI buttons and toggles get pointer and submit events only through an EventSystem in the
        // scene.
        Make("EventSystem", null, typeof(EventSystem));

        var eyeSphere = Make("EyeSphere", null, typeof(EyeFollowCurser));
        eyeSphere.transform.position = new Vector3(0f, 1.32f, -2.45f);
        var sphereAnimation = Animated(eyeSphere, "OpenEyeSphere", "CloseEyeSphere");
        // Clips made by Animated last 1 second, so these events fire at 0.9 s, just before each
        // clip ends, and Unity calls OpenEnded or ClosingEnded on the scripts of eyeSphere.
        sphereAnimation.GetClip("OpenEyeSphere").AddEvent(new AnimationEvent { time = 0.9f, functionName = "OpenEnded" });
        sphereAnimation.GetClip("CloseEyeSphere").AddEvent(new AnimationEvent { time = 0.9f, functionName = "ClosingEnded" });
        var eye = Make("mainmenu_eye", null);
        Animated(eye, "eyeOpen", "eyeClose");
        Make("Circle_003", eye.transform, typeof(MeshRenderer));
        var models = Make("ModelContainer", null);
        var bed = Make("BedModel", models.transform, typeof(MeshRenderer));
        // Animated returns the Animation component, and this makes sleep its default clip, the one
        // Play() with no name plays.
        Animated(bed, "sleep").clip = bed.GetComponent<Animation>().GetClip("sleep");
        Make("Bell", null, typeof(AudioHolder));

        // These menus must share one object: ControlSchemeMenu reaches WorldSelectMenu with
        // GetComponent on its own object, so moving either elsewhere would make that lookup return
        // null.
        var menuObject = Make("Menu", null, typeof(AudioSource), typeof(MainMenuGUI), typeof(WorldSelectMenu), typeof(ControlSchemeMenu), typeof(LevelSelectMenu));
        var mainMenu = menuObject.GetComponent<MainMenuGUI>();
        var backMenu = Make("BackMenu", null, typeof(BackMenu)).GetComponent<BackMenu>();
        mainMenu.eyeAudioSource = menuObject.GetComponent<AudioSource>();
        mainMenu.openEyeSound = Clip("eye open", 1f);
        mainMenu.closeEyeSound = Clip("eye close", 1f);
        // Clip lengths are in seconds at 44100 Hz, so each button sound is 0.2 × 44100 = 8820
        // samples.
        mainMenu.audioClips = new[] { Clip("button 1", 0.2f), Clip("button 2", 0.2f), Clip("button 3", 0.2f) };
        // WorldSelectMenu and LevelSelectMenu receive the same BackMenu instance.
        menuObject.GetComponent<WorldSelectMenu>().backMenu = backMenu;
        menuObject.GetComponent<ControlSchemeMenu>().controlScheme = Texture("control scheme");
        LevelSelect(menuObject.GetComponent<LevelSelectMenu>(), backMenu);

        var buttons = Make("MainMenuButtons", null, typeof(Canvas), typeof(MainMenuButtons));
        mainMenu.mainMenuButtons = buttons.GetComponent<MainMenuButtons>();
        UIButton("PlayButton", buttons.transform, "MenuPlay", mainMenu.PlayEvent);
        UIButton("CreditsButton", buttons.transform, "MenuCredits", mainMenu.CreditsEvent);
        UIButton("OptionsButton", buttons.transform, "MenuOptions", mainMenu.OptionsEvent);
        UIButton("ExitButton", buttons.transform, "MenuExit", mainMenu.ExitEvent);
        // The button canvas starts inactive; Object.FindObjectsOfType skips inactive objects, so
        // Host.Click and Look find none of these buttons until the object is activated.
        buttons.SetActive(false);

        mainMenu.optionsMenu = Options(mainMenu);
    }

    static void LevelSelect(LevelSelectMenu levelSelect, BackMenu backMenu)
    {
        levelSelect.backMenu = backMenu;
        levelSelect.levelNumberFontSmall = new Font { name = "numbers small" };
        levelSelect.levelNumberFontBig = new Font { name = "numbers big" };
        levelSelect.rightArrowStyle.name = "RightArrow";
        levelSelect.leftArrowStyle.name = "LeftArrow";
        // Sizes in percent of the screen; a page of three levels spans the pixels between LevelSelectMenu's page targets.
        levelSelect.levelButtonSize4x3 = new Vector2(19.2f, 25f);
        levelSelect.gridSize4x3 = new Vector2(61.6f, 25f);
        levelSelect.levelButtonSize16x10 = new Vector2(20f, 28f);
        levelSelect.gridSize16x10 = new Vector2(61.8f, 28f);
        levelSelect.gridMargin = new Vector2(5.6f, 1f);
        // Both aspect fields get the same values; Rect is a struct, so each field holds its own
        // copy.
        levelSelect.rightArrowRectangle4x3 = levelSelect.rightArrowRectangle16x10 = new Rect(94f, 50f, 6f, 10f);
        levelSelect.leftArrowRectangle4x3 = levelSelect.leftArrowRectangle16x10 = new Rect(6f, 50f, 6f, 10f);
        levelSelect.snapInterpolation = Interpolation.QuadraticEaseOut;
        // Thumbnails in order: the two worlds, then their hard versions.
        levelSelect.worldLevelThumbnails = new[] { Texture("world 1"), Texture("world 2"), Texture("world 1 hard"), Texture("world 2 hard") };
        levelSelect.levelDecoration = Texture("level decoration");
        // 2 seconds at 44100 Hz gives 88200 samples.
        levelSelect.levelSelectedSound = Clip("bell", 2f);
    }

    static OptionsMenu Options(MainMenuGUI mainMenu)
    {
        var prefabs = Make("Prefabs", null);
        // The templates sit under an inactive parent, so they are inactive in the hierarchy and
        // left out of FindObjectsOfType, which keeps Host.Click and Look from finding template
        // buttons.
        prefabs.SetActive(false);
        var setting = Make("OptionsSetting", prefabs.transform, typeof(OptionsSetting)).GetComponent<OptionsSetting>();
        setting.labelTextElement = Make("Label", setting.transform, typeof(Text)).GetComponent<Text>();
        setting.subLabelTextElement = Make("SubLabel", setting.transform, typeof(Text)).GetComponent<Text>();
        // The setting keeps the arrows' Image components, not the Buttons that UIButton returns.
        setting.leftButton = UIButton("LeftButton", setting.transform, null, setting.MoveBackEvent).GetComponent<Image>();
        setting.valueButtonElement = UIButton("ValueButton", setting.transform, null, null);
        // includeInactive must be true: the whole template hierarchy is inactive under Prefabs,
        // and without it GetComponentInChildren would return null.
        setting.valueTextElement = setting.valueButtonElement.GetComponentInChildren<Text>(true);
        setting.rightButton = UIButton("RightButton", setting.transform, null, setting.MoveForwardEvent).GetComponent<Image>();
        var button = Make("OptionsButton", prefabs.transform, typeof(OptionsButton)).GetComponent<OptionsButton>();
        button.labelTextElement = Make("Label", button.transform, typeof(Text)).GetComponent<Text>();
        button.valueButtonElement = UIButton("ValueButton", button.transform, null, button.ClickEvent);
        button.valueTextElement = button.valueButtonElement.GetComponentInChildren<Text>(true);

        var options = Make("OptionsMenu", null, typeof(Canvas), typeof(OptionsMenu)).GetComponent<OptionsMenu>();
        options.mainMenu = mainMenu;
        options.fadeTime = 0.3f;
        // The OptionsMenu gets the inactive templates as its prefabs; Options Fields is an empty
        // child beside the buttons.
        options.optionsSettingPrefab = setting.gameObject;
        options.optionsButtonPrefab = button.gameObject;
        Make("Options Fields", options.transform);
        UIButton("OKButton", options.transform, "MenuOK", options.MainMenuSaveEvent);
        UIButton("BackButton", options.transform, "MenuBack", options.MainMenuEvent);

        var sound = Make("SoundButton", options.transform, typeof(Image), typeof(Toggle), typeof(ToggleImage), typeof(SoundButtonBinding));
        var soundImage = sound.GetComponent<ToggleImage>();
        soundImage.onSprites = new[] { new Sprite { name = "sound on" } };
        soundImage.offSprites = new[] { new Sprite { name = "sound off" } };
        Label(sound.transform, "MenuSound");
        // ToggleSound runs only when AudioManager.active differs from the new state: with sound
        // active, switching the toggle off calls it once, while a repeated on leaves sound
        // unchanged; the sprite follows the toggle either way.
        sound.GetComponent<Toggle>().onValueChanged.AddListener(on =>
        {
            if (AudioManager.active != on) AudioManager.ToggleSound();
            soundImage.On = on;
        });
        var virtualController = Make("VirtualControllerButton", options.transform, typeof(Image), typeof(Toggle), typeof(VirtualControllerBinding));
        Label(virtualController.transform, "MenuVirtualController");
        // The toggle writes its state straight into the static
        // ControllerHandler.useVirtualJoystick.
        virtualController.GetComponent<Toggle>().onValueChanged.AddListener(on => ControllerHandler.useVirtualJoystick = on);

        // The controller menu lives on its own root object, and its link back to options is set
        // right after it is built.
        options.controllerMenu = ControllerMenu(Make("ControllerMenu", null));
        options.controllerMenu.optionsMenu = options;
        return options;
    }

    /// <summary>A UI button with an image and a text, localized when textID is given.</summary>
    static Button UIButton(string name, Transform parent, string textID, UnityAction onClick)
    {
        var button = Make(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        var text = Label(button.transform, textID);
        // With a null onClick the button gets no listener, as for the ValueButton of
        // OptionsSetting.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Text Label(Transform parent, string textID)
    {
        var text = Make("Text", parent, typeof(Text)).GetComponent<Text>();
        // A TextLocalizer is added only when an ID is given; without one the Text keeps the text
        // it starts with.
        if (textID != null) text.gameObject.AddComponent<TextLocalizer>().localizationID = textID;
        return text;
    }

    static Texture2D Texture(string name)
    {
        // Each call makes a new 512 by 512 texture, told apart from the others only by its name.
        return new Texture2D(512, 512) { name = name };
    }
}
