// The level scenes: every level is built by one builder, a small floor of grid blocks with Bob at his spawnpoint,
// the dog at its spawnpoint, an apple beside Bob's path and the bed at the end of his straight walk, with the camera,
// HUD and the objects the level's scripts look up. Bob walks from (0, 0) along +z to the bed at (0, BED_Z).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Every name is registered with the same builder, Level. Gadgets then switches on the loaded
    /// name to add a level's gadgets, so a name here that Gadgets does not list gets none.
    /// </summary>
    public static readonly string[] LevelNames =
    {
        "W1 01 - Basic intro", "W1 02 - filler", "W1 03 - filler", "W1 04 - Wall intro", "W1 05 - filler",
        "W1 06 - filler", "W1 07 - Portal intro", "W1 08 - filler", "W1 09 - filler", "W1 10 - filler",
        "W1 11 - Clock intro", "W1 12 - filler", "W1 13 - filler", "W1 14 - filler", "W1 15 - filler",
        "W2 01 - World intro", "W2 02 - Fan intro", "W2 03 - filler", "W2 04 - Plank intro", "W2 05 - filler",
        "W2 06 - filler", "W2 07 - filler", "W2 08 - filler", "W2 09 - filler", "W2 10 - Dog intro",
        "W2 11 - filler", "W2 12 - filler", "W2 13 - filler", "W2 14 - filler", "W2 15 - filler",
    };

    /// <summary>
    /// The floor spans x from -1 to 2 and z from 0 to BED_Z (5): 4 × 6 = 24 blocks. Bob walks the x
    /// = 0 column to the bed at z 5.
    /// </summary>
    public const int FLOOR_MIN_X = -1, FLOOR_MAX_X = 2, BED_Z = 5;
    /// <summary>
    /// PlayerSpawn is the dog's spawnpoint. The apple lies one tile ahead of it on z, beside Bob's
    /// x = 0 path.
    /// </summary>
    public static readonly Vector3 PlayerSpawn = new Vector3(1f, 0f, 1f), ApplePosition = new Vector3(1f, 0f, 2f);

    // Bob stands with his feet on the floor's top at -0.5, as Grid.GetHeight has it.
    const float BOB_Y = -0.05f;
    /// <summary>
    /// Walkers' ground colliders go on BOB_LAYER, and PlayerInteraction's blockingMask includes
    /// that layer. The dog's root goes on PLAYER_LAYER.
    /// </summary>
    const int PLAYER_LAYER = 9, BOB_LAYER = 23;

    static void RegisterLevels()
    {
        foreach (var name in LevelNames) Engine.AddScene(name, Level);
    }

    /// <summary>
    /// The build order matters. The floor must exist before Gadgets, because RemoveFloor and
    /// WhaleTrain search blocks by the "Floor" tag. Bob, the apple and the HUD are looked up by
    /// name in Gadgets and Ingame. The camera's "Background" child is found by DangerPreview. So
    /// each is built before the code that finds it.
    /// </summary>
    static void Level()
    {
        int floor = LayerMask.NameToLayer("Solid Object"), gadget = LayerMask.NameToLayer("GadgetTrigger");
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        for (int x = FLOOR_MIN_X; x <= FLOOR_MAX_X; x++)
            for (int z = 0; z <= BED_Z; z++)
            {
                var block = Make("Floor", null, typeof(BoxCollider), typeof(MeshRenderer));
                // Block centres sit at y -1, one layer below the walkers' y.
                block.transform.position = new Vector3(x, -1f, z);
                block.tag = "Floor";
                block.layer = floor;
            }

        Make("SleepwalkerSpawnpoint", null, typeof(SleepwalkerSpawnpoint)).transform.position = new Vector3(0f, BOB_Y, 0f);
        Make("PlayerSpawnpoint", null, typeof(PlayerSpawnpoint)).transform.position = PlayerSpawn;
        Sleepwalker(prefabs.transform, floor);
        Player(prefabs.transform, floor);

        // The apple's root is tagged UsableObject. Its Solid child is a trigger tagged SolidObject
        // on the GadgetTrigger layer.
        var apple = Make("Apple", null, typeof(BoxCollider));
        apple.transform.position = ApplePosition;
        apple.tag = "UsableObject";
        Make("Model", apple.transform, typeof(MeshRenderer));
        var solid = Make("Solid", apple.transform, typeof(BoxCollider));
        solid.tag = "SolidObject";
        solid.layer = gadget;
        solid.GetComponent<BoxCollider>().isTrigger = true;

        Bed(typeof(GoalTrigger), BED_Z, 0.5f);

        LevelCamera();
        Hud();
        var cursor = Make("MouseCursor", null, typeof(MouseCursorScript)).GetComponent<MouseCursorScript>();
        // The mask holds the floor layer's bit plus bit 0, Unity's Default layer. A floor on layer
        // 8 would give 256 | 1 = 257.
        cursor.mask = (1 << floor) | 1;
        cursor.cursorPrefab = Make("Cursor", prefabs.transform, typeof(MeshRenderer));
        cursor.handPrefab = Make("Hand", prefabs.transform, typeof(MeshRenderer));
        cursor.placePrefab = Make("Place", prefabs.transform, typeof(MeshRenderer));
        Ingame();
        // The loaded level's name is the scene name Level was registered under, which picks the
        // gadget case.
        Gadgets(Application.loadedLevelName);
    }

    // The bed at the end of Bob's way, with its goal trigger and the height Bob falls onto it from.
    static void Bed(Type goalTrigger, float z, float headHeight)
    {
        // The bed's collider is a trigger carrying the goal-trigger script passed in. The levels
        // pass GoalTrigger and the end scene passes EndSceneGoalTrigger.
        var bed = Make("Bed", null, typeof(BoxCollider), goalTrigger);
        bed.transform.position = new Vector3(0f, 0f, z);
        bed.tag = "Bed";
        bed.GetComponent<BoxCollider>().isTrigger = true;
        Animated(Make("BedModel05", bed.transform), "BedDeforming");
        // The head point sits headHeight above the bed's origin in local space.
        Make("FallOnBedHead", bed.transform).transform.localPosition = new Vector3(0f, headHeight, 0f);
    }

    // A walker tagged with its name, standing on the floor at (x, z) with the given scripts, and its ground collider.
    static GameObject Walker(string name, float x, float z, params Type[] scripts)
    {
        // The root and its ground collider both take the walker's name as tag. Freezing rotation
        // on all three axes keeps physics from tipping the walker.
        var walker = Make(name, null, typeof(Rigidbody), typeof(AudioSource));
        foreach (var script in scripts) walker.AddComponent(script);
        walker.tag = name;
        walker.transform.position = new Vector3(x, BOB_Y, z);
        walker.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        var ground = Make("GroundCollider", walker.transform, typeof(BoxCollider));
        ground.tag = name;
        ground.layer = BOB_LAYER;
        // The ground box is 0.8 wide and deep and 0.9 high, on BOB_LAYER.
        ground.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.9f, 0.8f);
        return walker;
    }

    // Bob at his spawnpoint with the given scripts, and his model with its clips.
    static GameObject Bob(Type[] scripts, params string[] clips)
    {
        var bob = Walker("Sleepwalker", 0f, 0f, scripts);
        // The model gets the four shared Bob clips first. The second Animated call adds the
        // caller's extra clips, found by the path of the children just made.
        Animated(Make("bob-animated", Make("Model", bob.transform).transform), "BobIdle", "BobWalk", "BobColliding", "BobFallOnBed");
        Animated(bob.transform.Find("Model/bob-animated").gameObject, clips);
        return bob;
    }

    static void Sleepwalker(Transform prefabs, int floor)
    {
        // The wake-up, respawn and land clips are only added here, not in the end scene's Bob.
        var bob = Bob(new[] { typeof(EntityMovement), typeof(SleepwalkerState), typeof(FallController), typeof(SleepwalkerAnimations),
            typeof(SoundScript), typeof(SleepWalkerSnoreSound), typeof(SleepwalkerFootprints) },
            "BobWakeUpFall", "BobWakeUpFallRepeat", "BobWakeUpDog", "BobRespawnFall", "BobRespawnLand", "BobLand");

        var movement = bob.GetComponent<EntityMovement>();
        movement.speed = 1f;
        movement.rotationSpeed = 360f;
        // -0.05 + 0.5 = 0.45, the same entity height Slope gives SlopeModelRotate.
        movement.entityHeight = BOB_Y + 0.5f;
        movement.pausesOnRespawn = true;
        var animations = bob.GetComponent<SleepwalkerAnimations>();
        animations.fallDelay = 1f;
        animations.timeToRespawn = 2f;
        animations.pauseAfterRespawn = 2f;
        animations.FallDownAudioSource = Make("FallDown", bob.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        animations.BobIsBackSource = Make("BobIsBack", bob.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        // The train-hit sound shares the FallDown source, so both play through one AudioSource.
        animations.hitbyTrainSource = animations.FallDownAudioSource;
        var fall = bob.GetComponent<FallController>();
        fall.deathDelay = 0.5f;
        // The wake-up sound uses the root AudioSource that Walker added.
        fall.wakeUpSoundSource = bob.GetComponent<AudioSource>();
        fall.wakeUpSounds = new[] { Clip("wakeup", 1f) };
        bob.GetComponent<SoundScript>().audioClips = new[] { Clip("bump", 0.5f) };
        var snore = bob.GetComponent<SleepWalkerSnoreSound>();
        snore.calmSnoreSounds = snore.stressedSnoreSounds = new[] { Clip("snore", 1f) };
        snore.snoreSource = Make("Snore", bob.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        snore.mumbleSource = Make("Mumble", bob.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        var footprints = bob.GetComponent<SleepwalkerFootprints>();
        footprints.footprintPrefab = Make("Footprint", prefabs, typeof(FootprintHandling));
        Make("Model", footprints.footprintPrefab.transform, typeof(MeshRenderer));
        // The interact mask is the Default layer alone, and the floor mask is the floor layer's
        // bit alone.
        footprints.interactMask = 1;
        footprints.floorMask = 1 << floor;
    }

    // The dog above its spawnpoint with its movement, spawn and other scripts, and its model with its clips. The
    // level's and the end scene's movement and spawn scripts name their fields alike.
    static GameObject Dog(Transform prefabs, int floor, Type movementScript, Type spawnScript, params Type[] scripts)
    {
        // The dog is tagged "Player" on PLAYER_LAYER and starts at (0, 1.5, 0). The movement and
        // spawn scripts are passed in, so levels and the end scene differ only in those types and
        // the extra scripts.
        var dog = Make("Player", null, typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(PlayerState), movementScript, spawnScript);
        foreach (var script in scripts) dog.AddComponent(script);
        dog.tag = "Player";
        dog.layer = PLAYER_LAYER;
        dog.transform.position = new Vector3(0f, 1.5f, 0f);
        Animated(Make("KatSubBobAnimation11", dog.transform), "DogIdle", "DogLongIdle", "DogWalk", "DogJump", "DogLand", "DogFall");

        // dynamic lets the shared field names be set on either script type. A type without one of
        // these fields throws RuntimeBinderException when this runs.
        dynamic movement = dog.GetComponent(movementScript), spawn = dog.GetComponent(spawnScript);
        movement.groundMask = (LayerMask)(1 << floor);
        // The movement plane is a thin 100 × 0.02 × 100 trigger kept under the inactive prefabs
        // root.
        var plane = Make("MovementPlane", prefabs, typeof(BoxCollider)).GetComponent<BoxCollider>();
        plane.size = new Vector3(100f, 0.02f, 100f);
        plane.isTrigger = true;
        movement.rotationPrefab = plane.transform;
        movement.noFriction = new PhysicMaterial();
        movement.normalFriction = new PhysicMaterial();
        spawn.spawnDuration = 1f;
        spawn.bobHeadHeightOfset = 1.5f;
        spawn.jumpHeight = 1f;
        spawn.spawnSound = dog.GetComponent<AudioSource>();
        return dog;
    }

    static void Player(Transform prefabs, int floor)
    {
        var dog = Dog(prefabs, floor, typeof(PlayerRaycastMovement), typeof(PlayerSpawnController), typeof(PlayerGravityHandler),
            typeof(PlayerInteraction), typeof(DogIdleAndFallSound), typeof(BlobShadowCaster), typeof(PlayerSanityCheck));
        // The "Dummy002" point sits 0.3 up and 0.3 forward in the dog model's local space.
        var model = dog.transform.Find("KatSubBobAnimation11");
        Make("Dummy002", model).transform.localPosition = new Vector3(0f, 0.3f, 0.3f);
        var leash = Make("Leash", dog.transform, typeof(PlayerLeash));
        Make("Model", leash.transform, typeof(MeshRenderer));
        Make("Particles", leash.transform, typeof(MeshRenderer));

        var interaction = dog.GetComponent<PlayerInteraction>();
        // Placement is blocked by Default, floor and Bob's ground colliders. Placing needs only
        // Default or floor under it.
        interaction.blockingMask = 1 | (1 << floor) | (1 << BOB_LAYER);
        interaction.placementMask = 1 | (1 << floor);
        interaction.ghostPrefab = Make("Ghost", prefabs, typeof(MeshRenderer));
        interaction.materials = new[] { new Material(), new Material() };
        // One pick clip serves all four pick and place sounds.
        interaction.fruitSound = interaction.fruitPlaceSound = interaction.fishSound = interaction.fishPlaceSound = Clip("pick", 0.3f);

        var sounds = dog.GetComponent<DogIdleAndFallSound>();
        sounds.groarSounds = new[] { Clip("groar1", 1f), Clip("groar2", 1f) };
        sounds.fallSound = Clip("fall", 1f);
        sounds.delayBetweenGroars = 8f;
        var shadow = dog.GetComponent<BlobShadowCaster>();
        shadow.shadow = Make("Shadow", prefabs, typeof(MeshRenderer)).transform;
        // The shadow is cast onto Default and floor, at half opacity.
        shadow.layerMask = 1 | (1 << floor);
        shadow.shadowOpacity = 0.5f;
    }

    static void LevelCamera()
    {
        var camera = MainCamera();
        camera.orthographic = true;
        camera.orthographicSize = 4.7f;
        var go = camera.gameObject;
        foreach (var type in new[] { typeof(OrtographicSize), typeof(CameraScript), typeof(AutomaticCameraIntroMove), typeof(CameraZoomPinch) })
            go.AddComponent(type);
        var script = go.GetComponent<CameraScript>();
        // CameraScript's positionOffset is read right after AddComponent, so it is the component's
        // initial value. Looking along its negative aims the camera back at the point the offset
        // is measured from.
        camera.transform.rotation = Quaternion.LookRotation(-script.positionOffset);
        Make("SceneFade", camera.transform, typeof(SceneFader), typeof(MeshRenderer));
        Make("Background", camera.transform, typeof(BackgroundScale));
        Make("Vignetting", camera.transform, typeof(VignettingScale));
        go.AddComponent<Vignetting>();
        go.AddComponent<ColorCorrectionCurves>();
        // The shots go to Documents/My Games/GAME_NAME/Screenshots. DoNotVerify returns the path
        // even when the Documents folder does not exist.
        go.AddComponent<TakeScreenShot>().directory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), "My Games", PersistenceManager.GAME_NAME, "Screenshots");

        // The intro flies from above the bed to above Bob.
        var start = Make("CameraPath1", null, typeof(CameraPathNode)).GetComponent<CameraPathNode>();
        // Both path nodes add the same offset, so the intro keeps the play camera's angle while
        // moving from the bed (z 5) to Bob (z 0).
        start.transform.position = new Vector3(0f, 0f, BED_Z) + script.positionOffset;
        start.nextNode = Make("CameraPath2", null, typeof(CameraPathNode)).GetComponent<CameraPathNode>();
        start.nextNode.transform.position = new Vector3(0f, BOB_Y, 0f) + script.positionOffset;
        var intro = go.GetComponent<AutomaticCameraIntroMove>();
        intro.node = start;
        intro.movementSpeed = 4f;
        intro.zoomSpeed = 2f;
    }

    static void Hud()
    {
        // Ingame and KeysAndDoor find this object by the name "HUD", and Ingame finds its
        // "FastForward" and "Default Layout" children by name.
        var hud = Make("HUD", null, typeof(RectTransform), typeof(HUDController)).GetComponent<HUDController>();
        Make("Default Layout", hud.transform, typeof(RectTransform));
        var fastForward = Make("FastForward", hud.transform, typeof(Image), typeof(ImageSwapper)).GetComponent<ImageSwapper>();
        fastForward.images = new[] { new Sprite(), new Sprite() };
        hud.defaultFastForwardImageSwapper = fastForward;
    }
}
