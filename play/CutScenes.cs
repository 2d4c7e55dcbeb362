// The cutscenes, the end scene with the credits, and the subtitle prefab of the game's Resources. A camera cutscene is
// three scene parts, each with its camera: the screen and the sound fade in on the way from the first to the second,
// and out on the way to the third; a voice starts on the second. CutScene05, the ending, is a movie.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// CUTSCENE_PART_TIME is the time Part gives each part that has fade types. END_DOOR_Z and
    /// END_BED_Z place the end scene's door and bed on z, and END_BED_Z also ends the end scene's
    /// floor rows.
    /// </summary>
    public const float CUTSCENE_PART_TIME = 2f, END_DOOR_Z = 2f, END_BED_Z = 4f;

    /// <summary>
    /// All four camera cutscenes share the one builder CutScene, while CutScene05 gets
    /// MovieCutScene. The subtitle manager is added as a resource whose builder returns the
    /// manager's root GameObject.
    /// </summary>
    static void RegisterCutScenes()
    {
        foreach (var name in new[] { "CutScene01", "CutScene02", "CutScene03", "CutScene04" }) Engine.AddScene(name, CutScene);
        Engine.AddScene("CutScene05", MovieCutScene);
        Engine.AddScene("End Scene", EndScene);
        Engine.AddResource("Managers/SubtitleManager", SubtitleManagerPrefab);
    }

    static void CutScene()
    {
        MainCamera().orthographic = true;
        var cutscene = Make("Cutscene", null, typeof(GUITexture), typeof(AudioSource), typeof(CutsceneHandler)).GetComponent<CutsceneHandler>();
        // An alpha of 1 makes the handler's overlay fully opaque black before any part runs.
        cutscene.GetComponent<GUITexture>().color = new Color(0f, 0f, 0f, 1f);
        cutscene.Audio.clip = Clip("ambience", 10f);
        cutscene.skiptextStyle = new GUIStyle { name = "SkipText" };
        cutscene.showWorkInProgressText = false;
        // Part1 and Part2 pass fade types, so each gets 2 s (CUTSCENE_PART_TIME) to the next part.
        // Part3 passes none, so its time is 0. From Part1 to Part2 the camera moves 8 units along
        // x and its orthographic size narrows from 6 to 4. Part2 and Part3 share a position and
        // size, so the last step has no move.
        Part(cutscene.transform, "Part1", new Vector3(0f, 10f, -10f), 6f, FadeType.FadeScreenIn, FadeType.FadeSoundIn, FadeType.Movement);
        Part(cutscene.transform, "Part2", new Vector3(8f, 10f, -10f), 4f, FadeType.Movement, FadeType.FadeScreenOut, FadeType.FadeSoundOut);
        Part(cutscene.transform, "Part3", new Vector3(8f, 10f, -10f), 4f);

        // The voice is a child of the handler and does not play on awake. It takes its start from
        // the part named "Part2", and its endTime is the same 1.5 passed to Clip.
        var voice = Make("Voice", cutscene.transform, typeof(AudioSource), typeof(CutsceneAudio)).GetComponent<CutsceneAudio>();
        voice.Audio.clip = Clip("voice", 1.5f);
        voice.Audio.playOnAwake = false;
        voice.startTimerelativeTo = "Part2";
        voice.endTime = 1.5f;
    }

    /// <summary>
    /// Each part is a child of the cutscene with its own camera. A call with no fade types gets
    /// timeToNext 0, and the rest get CUTSCENE_PART_TIME. Every part eases to the next with
    /// SineEaseInOut.
    /// </summary>
    static void Part(Transform cutscene, string name, Vector3 position, float size, params FadeType[] types)
    {
        var part = Make(name, cutscene, typeof(ScenePart)).GetComponent<ScenePart>();
        part.transform.position = position;
        part.GetComponent<Camera>().orthographicSize = size;
        part.timeToNext = types.Length > 0 ? CUTSCENE_PART_TIME : 0f;
        part.types = types;
        part.interpolationToNext = Interpolation.SineEaseInOut;
    }

    static void MovieCutScene()
    {
        // MainCamera is called so the scene has its camera. The movie texture, the audio clip and
        // videoLength all use the same 4 s.
        MainCamera();
        var movie = Make("Movie", null, typeof(AudioSource), typeof(CutsceneMoviePlayer)).GetComponent<CutsceneMoviePlayer>();
        movie.movieTexture = new MovieTexture(4f) { name = "ending" };
        movie.audioClip = Clip("ending", 4f);
        movie.videoLength = 4f;
        movie.skiptextStyle = new GUIStyle { name = "SkipText" };
    }

    // The end scene: Bob walks through the door to his bed, the dog jumps in after him, and the credits roll past.
    static void EndScene()
    {
        // Unlike the levels' floor, these blocks get no "Floor" tag and no MeshRenderer, only a
        // collider on the Solid Object layer.
        int floor = LayerMask.NameToLayer("Solid Object");
        var camera = MainCamera();
        camera.orthographic = true;
        camera.transform.position = new Vector3(6f, 6f, -4f);
        // The camera at (6, 6, -4) looks along (-6, -6, 6), so the line runs through (0, 0, 2),
        // the door at END_DOOR_Z.
        camera.transform.rotation = Quaternion.LookRotation(new Vector3(-6f, -6f, 6f));
        Make("SceneFade", camera.transform, typeof(SceneFader), typeof(MeshRenderer));
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // x runs from -1 to 2 and z from 0 to END_BED_Z (4), which gives 4 × 5 = 20 blocks.
        for (int x = FLOOR_MIN_X; x <= FLOOR_MAX_X; x++)
            for (int z = 0; z <= END_BED_Z; z++)
            {
                var block = Make("Floor", null, typeof(BoxCollider));
                block.transform.position = new Vector3(x, -1f, z);
                block.layer = floor;
            }
        Make("SleepwalkerSpawnpoint", null, typeof(SleepwalkerSpawnpoint)).transform.position = new Vector3(0f, BOB_Y, 0f);
        Make("PlayerSpawnpoint", null, typeof(PlayerSpawnpoint)).transform.position = PlayerSpawn;

        var bob = Bob(new[] { typeof(EndSceneEntityMovement), typeof(EndSceneSleepwalkerState), typeof(EndSceneSleepwalkerAnimations) });
        bob.GetComponent<EndSceneEntityMovement>().speed = 1f;
        bob.GetComponent<EndSceneEntityMovement>().pausesOnRespawn = true;

        // The dog is built with the end-scene movement and spawn scripts. Its despawn controller
        // plays through the dog's AudioSource, the same source Dog gives to spawnSound.
        var dog = Dog(prefabs.transform, floor, typeof(EndScenePlayerMovement), typeof(EndScenePlayerSpawnController), typeof(EndScenePlayerDespawnController));
        var despawn = dog.GetComponent<EndScenePlayerDespawnController>();
        despawn.spawAniSpeed = 1f;
        despawn.jumpHeight = 1f;
        despawn.despawnSound = dog.GetComponent<AudioSource>();

        // The door stands at z 2, between Bob's spawn at z 0 and the bed at z 4. Its own
        // BoxCollider is a trigger.
        var door = Make("Door", null, typeof(BoxCollider), typeof(AudioSource), typeof(EndSceneDoorOpener), typeof(EndSceneDoorAnimationHandler));
        door.transform.position = new Vector3(0f, 0f, END_DOOR_Z);
        door.GetComponent<BoxCollider>().isTrigger = true;
        door.GetComponent<AudioSource>().clip = Clip("door", 1f);
        door.GetComponent<AudioSource>().playOnAwake = false;
        var opener = door.GetComponent<EndSceneDoorOpener>();
        opener.bedMusic = Clip("bed music", 3f);
        opener.soundsNotToFade = new[] { "bed music" };
        var model = Make("Model", door.transform, typeof(BoxCollider));
        model.GetComponent<BoxCollider>().isTrigger = true;
        Animated(Make("DoorModel", model.transform, typeof(MeshRenderer)), "DoorOpen");
        Make("Model-closed", door.transform, typeof(MeshRenderer));
        Make("Solid", door.transform);

        // The fall-on-bed head point is 2 high here, against 0.5 in the levels.
        Bed(typeof(EndSceneGoalTrigger), END_BED_Z, 2f);

        var hud = Make("HUD", null, typeof(HUDController)).GetComponent<HUDController>();
        Make("Default Layout", hud.transform, typeof(RectTransform));
        hud.defaultFastForwardImageSwapper = Make("FastForward", hud.transform, typeof(Image), typeof(ImageSwapper)).GetComponent<ImageSwapper>();
        hud.defaultFastForwardImageSwapper.images = new[] { new Sprite(), new Sprite() };

        var credits = Make("Credits", null, typeof(Credits3D)).GetComponent<Credits3D>();
        credits.transform.position = new Vector3(-4f, 0f, 4f);
        credits.titlePrefab = Make("Title", prefabs.transform, typeof(TextMesh));
        credits.namePrefab = Make("Name", prefabs.transform, typeof(TextMesh));
        credits.welletixLogo = Make("WelletixLogo", null, typeof(MeshRenderer));
        credits.companyLogo = Make("CompanyLogo", null, typeof(MeshRenderer));
        credits.creditsSpacing = 0.2f;
        credits.creditSpeed = 6f;
        credits.backButtonStyle.name = "BackButton";
        // Both aspect layouts share the same back-button rectangle.
        credits.backRectangle4x3 = credits.backRectangle16x10 = new Rect(2f, 88f, 8f, 10f);
    }

    /// <summary>
    /// Builds a canvas with two Text children, one top and one center, wired into the
    /// SubtitleManager, and returns its root object.
    /// </summary>
    static Object SubtitleManagerPrefab()
    {
        var manager = Make("SubtitleManager", null, typeof(Canvas), typeof(SubtitleManager)).GetComponent<SubtitleManager>();
        manager.topText = Make("TopText", manager.transform, typeof(Text)).GetComponent<Text>();
        manager.centerText = Make("CenterText", manager.transform, typeof(Text)).GetComponent<Text>();
        return manager.gameObject;
    }
}
