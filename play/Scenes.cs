// The scenes the game loads, built as the scripts expect them (Unity's scene files are absent). Art is a blank
// placeholder: textures, clips and movies carry only their sizes and lengths.
using System;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Registers each scene name with the method that builds its objects; levels and cut scenes are
    /// added by RegisterLevels and RegisterCutScenes.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Initialize", Initialize);
        Engine.AddScene("SplashScreen", SplashScreen);
        Engine.AddScene("ControllerSplashScreen", ControllerSplashScreen);
        Engine.AddScene("Load", Load);
        Engine.AddScene("MainMenu", MainMenu);
        RegisterLevels();
        RegisterCutScenes();
    }

    /// <summary>A new object with the given components, under a parent if one is given.</summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // worldPositionStays false keeps the new object's local transform as set, and a null
        // parent leaves the object at the root.
        go.transform.SetParent(parent, false);
        return go;
    }

    public static AudioClip Clip(string name, float seconds)
    {
        // Mono, 44100 samples a second, not streamed; the cast truncates, so 5 seconds gives
        // 220500 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static Animation Animated(GameObject go, params string[] clips)
    {
        // Reuses an existing Animation, so a second call adds clips to the same component; every
        // clip is 1 second long.
        var animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (var name in clips) animation.AddClip(new AnimationClip { name = name, length = 1f }, name);
        return animation;
    }

    public static Camera MainCamera()
    {
        var camera = Make("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
        // The MainCamera tag is what Camera.main looks up.
        camera.tag = "MainCamera";
        return camera;
    }

    static void Initialize()
    {
        MainCamera();
        // InitializeGame is told to wait 10 frames, and the achievement objects are built beside
        // it in the same scene.
        Make("InitializeGame", null, typeof(InitializeGame)).GetComponent<InitializeGame>().waitFrames = 10;
        Make("AchievementManager", null, typeof(AchievementManager), typeof(AchievementUnlocker));
    }

    static void SplashScreen()
    {
        MainCamera();
        var splash = Make("SplashScreen", null, typeof(AudioSource), typeof(SplashScreen)).GetComponent<SplashScreen>();
        // Movie, sound clip and videoLength all agree at 5 seconds.
        splash.movieTexture = new MovieTexture(5f);
        splash.audioClip = Clip("splash", 5f);
        splash.videoLength = 5f;
        var logo = Make("TeamLogo", null, typeof(TeamLogo)).GetComponent<TeamLogo>();
        logo.waitAnimation = 0.5f;
        logo.waitFade = 4f;
        logo.fadeTime = 1f;
        var model = Make("Model", logo.transform, typeof(Light));
        Animated(model, "logo").clip = model.GetComponent<Animation>().GetClip("logo");
    }

    static void ControllerSplashScreen()
    {
        MainCamera();
        Make("InitAchievements", null, typeof(InitAchievements));
    }

    static void Load()
    {
        MainCamera();
        var loading = Make("Loading", null, typeof(LoadNextLevel), typeof(ProgressBar));
        loading.GetComponent<ProgressBar>().barTexture = new Texture2D(4, 4);
    }

    static void MainMenu()
    {
        BuildMainMenu();
    }
}
