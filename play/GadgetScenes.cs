// What a level's name introduces, added to the level scene: gadgets that change Bob's walk, hazards that end the dream,
// keys and the door (the game keeps them shut only in the hard worlds), and in every level the danger preview (the
// camera's eye and the global light).
// Bob walks from (0, 0) along +z to the bed at (0, BED_Z); the gadgets stand on his way.
using System;
using UnityEngine;

public static partial class Scenes
{
    static void Gadgets(string level)
    {
        DangerPreview();
        KeysAndDoor();
        switch (level)
        {
            case "W1 01 - Basic intro": Tutorials(); break;
            case "W1 04 - Wall intro": Wall(); break;
            case "W1 07 - Portal intro": Portals(); break;
            case "W1 08 - filler": SecondApple(); break;
            case "W1 11 - Clock intro": WheelClock(0f, 3f, Vector3.back); break;
            case "W1 12 - filler": WheelClock(FLOOR_MAX_X, 3f, Vector3.right); break;
            case "W2 02 - Fan intro": Fan(); break;
            case "W2 03 - filler": Trampoline(); break;
            case "W2 04 - Plank intro": Plank(); break;
            case "W2 05 - filler": Slope(); break;
            case "W2 06 - filler": Glove(); break;
            case "W2 08 - filler": SmartGuyZone(); break;
            case "W2 09 - filler": WhaleTrain(); break;
            case "W2 10 - Dog intro": Dog(); break;
            case "W2 11 - filler": Manhole(); break;
        }
    }

    static GameObject Trigger(string name, Transform parent, string tag, Vector3 position, params Type[] components)
    {
        var go = Make(name, parent, components);
        go.transform.position = position;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        go.tag = tag;
        return go;
    }

    static void RemoveFloor(int z)
    {
        foreach (var block in GameObject.FindGameObjectsWithTag("Floor"))
            if (Mathf.RoundToInt(block.transform.position.z) == z && block.transform.position.y < -0.5f) UnityEngine.Object.DestroyImmediate(block);
    }

    // The camera's background eye and the global light turn to their danger look when the footprints lead to Bob's death.
    static void DangerPreview()
    {
        var camera = Camera.main.gameObject;
        Make("Eye", camera.transform, typeof(MeshRenderer));
        var eye = Make("bg_eye_open", camera.transform.Find("Background"));
        Animated(eye, "EyeOpen").clip = eye.GetComponent<Animation>().GetClip("EyeOpen");
        Make("Cube", eye.transform, typeof(MeshRenderer));
        camera.AddComponent<Bloom>();
        camera.AddComponent<GlowEffect>();
        foreach (var type in new[] { typeof(AudioSource), typeof(CameraDanger), typeof(DeathCamera), typeof(BedGlow) }) camera.AddComponent(type);
        var danger = camera.GetComponent<CameraDanger>();
        danger.suspenseSource = camera.GetComponent<AudioSource>();
        danger.suspense = Clip("suspense", 4f);
        danger.suspenceStop = Clip("suspense stop", 1f);
        var light = Make("GlobalLight", null, typeof(GlobalLight));
        foreach (var name in new[] { "Directional light 1", "Directional light 2", "Directional light 3", "Danger Light" })
            Make(name, light.transform, typeof(Light));
        light.transform.Find("Danger Light").GetComponent<Light>().intensity = 0f;
    }

    // Two keys lie on Bob's way, the door stands before the bed and is solid until both are taken.
    static void KeysAndDoor()
    {
        var door = Trigger("Door", null, "Untagged", new Vector3(0f, 0f, BED_Z - 1), typeof(AudioSource), typeof(DoorOpener), typeof(DoorAnimationHandler));
        var opener = door.GetComponent<DoorOpener>();
        opener.bedMusic = Clip("bed music", 3f);
        opener.soundsNotToFade = new[] { "bed music" };
        var model = Make("Model", door.transform, typeof(BoxCollider));
        Animated(Make("DoorModel", model.transform, typeof(MeshRenderer)), "DoorOpen");
        Make("Model-closed", door.transform, typeof(MeshRenderer));
        var solid = Trigger("Solid", door.transform, "SolidObject", door.transform.position);
        solid.layer = LayerMask.NameToLayer("GadgetTrigger");
        for (int z = 1; z <= 2; z++)
        {
            var key = Trigger("Key", null, "Untagged", new Vector3(0f, 0f, z), typeof(AudioSource), typeof(Key));
            key.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            var container = Make("Container", key.transform);
            Make("Model", container.transform, typeof(MeshRenderer));
            Make("Shadow", container.transform, typeof(MeshRenderer));
        }
        Make("KeyGUI", GameObject.Find("HUD").transform, typeof(KeyGUI)).GetComponent<KeyGUI>().keyTexture = new Texture2D(64, 128);
    }

    // The intro hint waits for the player's press after the intro flight; the fast-forward hint sits at the camera's
    // handle by the HUD's fast-forward button.
    static void Tutorials()
    {
        var manager = Make("TutorialManager", null, typeof(TutorialManager)).GetComponent<TutorialManager>();
        manager.introTutorial = Make("Tutorial_Intro", manager.transform, typeof(Tutorial), typeof(MeshRenderer)).GetComponent<Tutorial>();
        var handle = Make("FastForward", Camera.main.transform);
        manager.fastForwardTutorial = Make("Tutorial_FastForward", handle.transform, typeof(Tutorial), typeof(MeshRenderer)).GetComponent<Tutorial>();
    }

    // A second apple right of the dog's spawnpoint: using both apples loses the level's Conserving Your Resources.
    static void SecondApple()
    {
        UnityEngine.Object.Instantiate(GameObject.Find("Apple")).transform.position = ApplePosition + new Vector3(1f, 0f, -1f);
    }

    static void Wall()
    {
        var wall = Make("Wall", null, typeof(BoxCollider));
        wall.transform.position = new Vector3(0f, 0f, 3f);
        wall.layer = LayerMask.NameToLayer("Solid Object");
        Trigger("Solid", wall.transform, "SolidObject", wall.transform.position).layer = LayerMask.NameToLayer("GadgetTrigger");
    }

    // Bob walks into the portal before him and comes out of the linked one at the right edge, walking on.
    static void Portals()
    {
        var entry = Portal(new Vector3(0f, 0f, 2f), 180f, -90f);
        var exit = Portal(new Vector3(FLOOR_MAX_X, 0f, 0f), 0f, 0f);
        entry.linkedPortal = exit;
        exit.linkedPortal = entry;
    }

    static PortalScript Portal(Vector3 position, float yaw, float entryYaw)
    {
        var root = Make("Portal", null);
        root.transform.position = position;
        root.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        var portal = Trigger("Portal", root.transform, "PortalEntry", position, typeof(PortalScript));
        portal.transform.localRotation = Quaternion.Euler(0f, entryYaw, 0f);
        portal.GetComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.9f);
        return portal.GetComponent<PortalScript>();
    }

    // A wheel clock walks the way it faces once the level plays, ringing when it meets Bob; off the floor it falls.
    static void WheelClock(float x, float z, Vector3 facing)
    {
        var clock = Walker("WheelClock", x, z, typeof(EntityMovement), typeof(ClockSounds));
        clock.transform.rotation = Quaternion.LookRotation(facing);
        clock.GetComponent<EntityMovement>().speed = 0.5f;
        var sounds = clock.GetComponent<ClockSounds>();
        sounds.fallSound = Clip("clock fall", 2f);
        sounds.brokenSounds = new[] { Clip("clock broken", 1f) };
        sounds.wheelSounds = new[] { Clip("clock wheel", 1f) };
        sounds.collisionSounds = new[] { Clip("clock bump", 0.5f) };
        sounds.audioSources = new[] { Make("Walking1", clock.transform, typeof(AudioSource)).GetComponent<AudioSource>(),
            Make("Walking2", clock.transform, typeof(AudioSource)).GetComponent<AudioSource>() };
        foreach (var source in sounds.audioSources) source.loop = true;
        var detect = Trigger("Detectbob", clock.transform, "WheelClock", clock.transform.position, typeof(AudioSource), typeof(ClockBobCollider));
        var collider = detect.GetComponent<ClockBobCollider>();
        collider.bellAudioSource = detect.GetComponent<AudioSource>();
        collider.wakeupAudioSource = Make("Wakeup", clock.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        Animated(Make("Model", clock.transform), "Start", "Run", "AlarmLoop", "Fall");
        clock.AddComponent<ClockAnimation>();
    }

    // The fan at the left edge blows to the right across Bob's way, beyond the apple.
    static void Fan()
    {
        var fan = Make("Fan", null);
        fan.transform.position = new Vector3(FLOOR_MIN_X, 0f, 3f);
        fan.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Trigger("AirCollider", fan.transform, "FanBlower", fan.transform.position);
        Make("blower_wind", fan.transform);
        Trigger("FanCollider", fan.transform, "Untagged", fan.transform.position);
        var pipe = Animated(Make("Model", fan.transform), "FanSpin");
        pipe.clip = pipe.GetClip("FanSpin");
        fan.AddComponent<FanBlower>().range = 2;
        var bob = GameObject.Find("Sleepwalker");
        bob.GetComponent<EntityMovement>().windAudioSource = Make("Wind", bob.transform, typeof(AudioSource)).GetComponent<AudioSource>();
    }

    // The trampoline before Bob jumps him two blocks ahead; with no pillow there, the landing wakes him.
    static void Trampoline()
    {
        Trigger("Trampoline", null, "Trampoline", new Vector3(0f, -0.4f, 1f), typeof(Trampoline))
            .GetComponent<BoxCollider>().size = new Vector3(1f, 0.2f, 1f);
    }

    // A gap across the floor, and a plank over it on Bob's way.
    static void Plank()
    {
        RemoveFloor(3);
        var plank = Make("Plank", null, typeof(BoxCollider), typeof(MeshRenderer));
        plank.transform.position = new Vector3(0f, -1f, 3f);
        plank.tag = "Floor";
        plank.layer = LayerMask.NameToLayer("Solid Object");
    }

    // A ramp up half a block on Bob's way, fine steps as the boxes of the physics stand-in have it, then a ledge he
    // steps down from; SlopeModelRotate tilts his model along the slope.
    static void Slope()
    {
        const int STEPS = 50;
        const float RISE = 0.5f;
        int floor = LayerMask.NameToLayer("Solid Object");
        var ramp = Make("Ramp", null);
        for (int i = 1; i <= STEPS; i++)
        {
            var step = Make("Step", ramp.transform, typeof(BoxCollider));
            float height = RISE * i / STEPS;
            step.transform.position = new Vector3(0f, -0.5f + height / 2f, 1.5f + (i - 0.5f) / STEPS);
            step.GetComponent<BoxCollider>().size = new Vector3(1f, height, 1f / STEPS);
            step.tag = "Ramp";
            step.layer = floor;
        }
        var ledge = Make("Ledge", null, typeof(BoxCollider));
        ledge.transform.position = new Vector3(0f, -0.5f + RISE / 2f, 3f);
        ledge.GetComponent<BoxCollider>().size = new Vector3(1f, RISE, 1f);
        ledge.tag = "Floor";
        ledge.layer = floor;
        var slope = Trigger("Slope", null, "Slope", new Vector3(0f, 0f, 2f), typeof(SlopeGravity));
        slope.GetComponent<SlopeGravity>().height = RISE;
        slope.layer = LayerMask.NameToLayer("GadgetTrigger");
        var rotate = GameObject.Find("Sleepwalker").AddComponent<SlopeModelRotate>();
        rotate.controllerName = "Model/bob-animated";
        rotate.modelName = "Model";
        rotate.entityHeight = 0.45f;
    }

    // A glove on Bob's way points him to the right.
    static void Glove()
    {
        var glove = Trigger("Glove", null, "UsableObject", new Vector3(0f, 0f, 3f), typeof(GloveDirectionChanger));
        glove.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        glove.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
    }

    // Bob turned off his straight way walks through this zone, and loses the Smart Guy achievement of the level.
    static void SmartGuyZone()
    {
        Trigger("SmartGuyZone", null, "Untagged", new Vector3(1f, 0f, 2f), typeof(SmartGuyAchievementDisabler));
    }

    // An open manhole on Bob's way: he drops into it, and below it he is hidden.
    static void Manhole()
    {
        RemoveFloor(3);
        var hole = Trigger("ManHole", null, "ManHole", new Vector3(0f, -1.25f, 3f), typeof(AudioSource), typeof(ManHoleAnimationHandler));
        hole.GetComponent<BoxCollider>().size = new Vector3(1f, 0.5f, 1f);
        hole.layer = LayerMask.NameToLayer("GadgetTrigger");
        Animated(Make("Mouth", hole.transform), "MouthClose").clip = hole.GetComponentInChildren<Animation>().GetClip("MouthClose");
        Trigger("HideBob", hole.transform, "Untagged", new Vector3(0f, -2.5f, 3f), typeof(ManholeHideBob)).layer = hole.layer;
    }

    // Rails cross Bob's way; the whale train drives along them once the level plays.
    static void WhaleTrain()
    {
        foreach (var block in GameObject.FindGameObjectsWithTag("Floor"))
            if (Mathf.RoundToInt(block.transform.position.z) == 3) block.tag = "Rails";
        var root = Make("WhaleTrain", null);
        Make("RailStartPoint", root.transform, typeof(TrainStartEndPoint)).transform.position = new Vector3(-6f, 0f, 3f);
        var end = Trigger("RailEndPoint", root.transform, "WhaleEnd", new Vector3(6f, 0f, 3f), typeof(TrainStartEndPoint));
        end.GetComponent<TrainStartEndPoint>().endpoint = TrainStartEndPoint.EndPoint.End;
        var whale = Make("WhaleContainer", root.transform, typeof(Rigidbody), typeof(BoxCollider));
        whale.tag = "Whale";
        whale.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        var body = whale.GetComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        var box = whale.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(1f, 1f, 2f);
        foreach (var clip in new[] { "trainBreaking", "whaletrain", "whalewhistle" })
            whale.AddComponent<AudioSource>().clip = Clip(clip, 2f);
        Animated(Make("Train", whale.transform, typeof(MeshRenderer)), "WhaleDrive", "WhaleIdle").clip = whale.GetComponentInChildren<Animation>().GetClip("WhaleDrive");
        // The front light's beam reaches ahead of the whale; its own body keeps its trigger apart from the whale's.
        var light = Trigger("FrontLight", whale.transform, "Untagged", whale.transform.position, typeof(LightBobCollider), typeof(Light), typeof(Rigidbody));
        light.transform.localPosition = new Vector3(0f, 0f, 2f);
        light.GetComponent<Rigidbody>().isKinematic = true;
        var train = whale.AddComponent<TrainWhale>();
        train.whaleSpeed = 2f;
        train.BreakAcceleration = 6f;
        whale.AddComponent<TrainSoundHandler>();
    }

    // A dog sleeps on Bob's way; walking into it wakes him.
    static void Dog()
    {
        var dog = Make("Dog", null, typeof(AudioSource), typeof(DogBark), typeof(DogSoundHandler));
        dog.transform.position = new Vector3(0f, 0f, 3f);
        dog.tag = "Dog";
        var collider = Trigger("DogBobCollider", dog.transform, "Dog", dog.transform.position, typeof(AudioSource), typeof(DogBobCollider));
        collider.GetComponent<DogBobCollider>().wakeUpBobSounds = new[] { Clip("bark", 1f) };
    }
}
