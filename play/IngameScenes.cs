// What every level scene holds beside its level: the in-game menu (the pause, retry and next-level bar with its icon
// buttons), the controller layout, the pause button in the HUD, the world music with a track switcher where the dog can
// walk into it, the 2D sound handler and the audio listener. The menu's buttons wait at the scene's root, outside the
// canvas, until a menu takes them into its bar.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // One tile to the right of the dog's spawnpoint.
    public static readonly Vector3 MusicSwitcherPosition = new Vector3(2f, 0f, 1f);

    static void Ingame()
    {
        var prefabs = Make("Ingame Prefabs", null);
        prefabs.SetActive(false);
        Make("EventSystem", null, typeof(EventSystem), typeof(TouchInputModuleDisabler));
        var canvas = Make("Canvas", null, typeof(Canvas));
        var menuObject = Make("IngameMenu", canvas.transform, typeof(RectTransform), typeof(IngameMenu));
        var menu = menuObject.GetComponent<IngameMenu>();
        var bar = Make("Bar", menu.transform, typeof(RectTransform), typeof(Image));
        Make("Horizontal Layout", bar.transform, typeof(RectTransform));
        bar.SetActive(false);
        menu.barFlashColor1 = new Color(1f, 1f, 1f, 1f);
        menu.barFlashColor2 = new Color(0.7f, 0.8f, 1f, 1f);
        menu.buttonSounds = new[] { Clip("button 1", 0.2f), Clip("button 2", 0.2f) };
        menu.nextLevelSound = Clip("next level", 2f);
        menu.space = Make("Space", prefabs.transform, typeof(RectTransform)).transform;
        menu.retry = IconButton("Retry", menu, menu.Retry);
        menu.mainMenu = IconButton("MainMenu", menu, menu.MainMenu);
        menu.nextLevel = IconButton("NextLevel", menu, menu.NextLevel);
        menu.showControls = IconButton("ShowControls", menu, ControllerMenu(menuObject).FadeIn);
        menu.sound = Icon("Sound", typeof(Toggle), typeof(SoundButtonBinding));
        var soundImage = menu.sound.GetComponent<ToggleImage>();
        menu.sound.GetComponent<Toggle>().onValueChanged.AddListener(on =>
        {
            menu.PlayButtonSound();
            menu.SoundEnabled = on;
            soundImage.On = on;
        });

        var hud = GameObject.Find("HUD");
        hud.AddComponent<Canvas>();
        hud.transform.Find("FastForward").gameObject.AddComponent<FastForward>();
        var pause = Icon("PauseButton", typeof(Button), typeof(PauseButton)).GetComponent<PauseButton>();
        pause.transform.SetParent(hud.transform.Find("Default Layout"), false);
        pause.standardPauseToggleImage = pause.GetComponent<ToggleImage>();
        pause.ingameMenu = menu;
        pause.GetComponent<Button>().onClick.AddListener(() => pause.IsPaused = !pause.IsPaused);

        var music = Make("WorldMusic", null, typeof(WorldMusicPlayer), typeof(SoundHandler2D)).GetComponent<WorldMusicPlayer>();
        music.Audio.loop = true;
        music.mainMusic = Clip("world music", 120f);
        music.dangerSound = Clip("danger", 10f);
        var switcher = Make("MusicSwitcher", null, typeof(MusicSwitcher));
        switcher.transform.position = MusicSwitcherPosition;
        switcher.GetComponent<BoxCollider>().isTrigger = true;
        switcher.GetComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 1f);
        switcher.GetComponent<MusicSwitcher>().newMusic = Clip("world music 2", 120f);
        var listener = Make("AudioListener", prefabs.transform).transform;
        var camera = GameObject.Find("Main Camera");
        camera.AddComponent<HandleAudioListener>().listenerPrefab = listener;
    }

    /// <summary>The controller layout over the screen, with its Back button.</summary>
    static IngameControllerMenu ControllerMenu(GameObject go)
    {
        var controllerMenu = go.AddComponent<IngameControllerMenu>();
        controllerMenu.controllerTexture = Texture("controller layout");
        controllerMenu.vignettingTexture = Texture("vignetting");
        controllerMenu.backStyle = new GUIStyle { name = "Back" };
        controllerMenu.controllerTexture4x3 = controllerMenu.controllerTexture16x10 = new Rect(50f, 45f, 70f, 70f);
        controllerMenu.vignettingTexture4x3 = controllerMenu.vignettingTexture16x10 = new Rect(50f, 50f, 100f, 100f);
        controllerMenu.backRectangle4x3 = controllerMenu.backRectangle16x10 = new Rect(50f, 90f, 12f, 8f);
        controllerMenu.fadeTime = 0.3f;
        return controllerMenu;
    }

    static Transform IconButton(string name, IngameMenu menu, UnityAction onClick)
    {
        var button = Make(name, null, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(menu.PlayButtonSound);
        button.onClick.AddListener(onClick);
        return button.transform;
    }

    // A button or toggle that shows its state, on or off, by its icon.
    static Transform Icon(string name, Type selectable, Type script)
    {
        var icon = Make(name, null, typeof(RectTransform), typeof(Image), selectable, typeof(ToggleImage), script);
        var image = icon.GetComponent<ToggleImage>();
        image.onSprites = new[] { new Sprite { name = name + " on" } };
        image.offSprites = new[] { new Sprite { name = name + " off" } };
        return icon.transform;
    }
}
