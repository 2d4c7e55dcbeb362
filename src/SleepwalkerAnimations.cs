/*
 * Turns animation requests from many game objects into animation, audio, physics and game-state
 * changes for the sleepwalker. Start subscribes one handler to events on movement, state, fall,
 * rail, train, bed, dog, clock and whale components. The handler ignores a request that repeats
 * the last one, cross-fades the matching clip and sets flags. Update polls those flags each frame:
 * it keeps the bed deforming, runs the fall-to-death sequence that releases the body and later
 * respawns it above the spawn point, and requests game over once a dog or train delay has passed.
 */
using UnityEngine;
using System;

public class SleepwalkerAnimations : Script
{
    public AudioSource hitbyTrainSource;

    /// <summary>
    /// Holds the last accepted request, and a request equal to it is dropped. It starts as
    /// int.MaxValue cast to the enum, so the first request is handled unless an enum member has
    /// that value.
    /// </summary>
    PlayBobAnimationEventArgs.AnimationType targetAnimation = ((PlayBobAnimationEventArgs.AnimationType)int.MaxValue);

    public float WalkAnimationSpeed = 1.3f;

    float fadeLengthIdle = 1f;
    float fadeLengthColliding = 0.05f;
    float fadeLengthWalking = 0.5f;
    float fadeLengthFallToDeath = 3f;
    float fadeLengthFallOnBed = 0.3f;
    float fadeLengthDeathByDog = 0.1f;
    float fadeLengthActivateBed = 0.1f;
    float fadeLengthCollideWalk = 0.6f;
    float fadeLengthBobTrainStopLeft = 0.6f;
    float fadeLengthBobTrainStopRight = 0.6f;

    public float bedDelay;
    public float fallDelay = 3;

    /// <summary>
    /// fallTime, dogDeathTime and whaleDeathTime use 0 to mean "not started". Each is set on the
    /// first frame its flag is seen.
    /// </summary>
    float fallTime;
    float dogDeathDelay = 3;
    float whaleDeathDelay = 3;
    public float timeToRespawn = 3;
    float respawnTime;
    public float pauseAfterRespawn = 4;
    float dogDeathTime;
    float whaleDeathTime;

    Animation cachedBobAni;
    Animation cachedBedAni;

    bool fallToDeath = false;
    bool fallInitiated = false;
    bool dogDeath = false;
    bool whaleDeath = false;
    Animation cachedAnimation;

    public bool manHoleDeath = false;

    bool bedAnimationStarted;

    FallController fallcontroller;

    public AudioSource FallDownAudioSource;
    public AudioSource BobIsBackSource;

    float fallDownAudioSourceStartVolume;

    void Awake()
    {
        // Scene objects are found by their exact names, so renaming them breaks these lookups.
        cachedBobAni = GameObject.Find("bob-animated").GetComponent<Animation>();
        cachedBedAni = GameObject.Find("BedModel05").GetComponent<Animation>();
        fallcontroller = GetComponentInChildren<FallController>();
        // Saved so the fall sound can be reset to this volume each time it plays.
        fallDownAudioSourceStartVolume = FallDownAudioSource.volume;
    }

    void Start()
    {
        EntityMovement cachedEntityMovement = GameObject.GetComponent<EntityMovement>();
        cachedEntityMovement.PlayAnimation += AnimationEventHandler;

        SleepwalkerState.PlayAnimation += AnimationEventHandler;
        // This runs in Start, after FallController.Awake has cleared its static event, so the
        // subscription is kept.
        FallController.PlayAnimation += AnimationEventHandler;
        RailBobCollider.PlayAnimation += AnimationEventHandler;
        Train.PlaySleepwalkerAnimation += AnimationEventHandler;
        
        GoalTrigger cachedGoalTrigger = GameObject.Find("Bed").GetComponent<GoalTrigger>();
        cachedGoalTrigger.PlayAnimation += AnimationEventHandler;

        GameObject[] dogs = GameObject.FindGameObjectsWithTag("Dog");
        foreach (GameObject dog in dogs) {
            // Only objects named exactly Dog are hooked, even among those tagged Dog.
            if (dog.name.Equals("Dog")) {
                DogBobCollider dogController = dog.GetComponentInChildren<DogBobCollider>();
                dogController.PlayBobAnimation += AnimationEventHandler;
            }
        }

        GameObject[] wheelClocks = GameObject.FindGameObjectsWithTag("WheelClock");
        foreach (GameObject wheelClock in wheelClocks) {
            if (wheelClock.name.Equals("WheelClock")) {
                // The clock's detector is the child named Detectbob.
                ClockBobCollider clockBobCollider = wheelClock.transform.Find("Detectbob").GetComponent<ClockBobCollider>();
                clockBobCollider.PlayBobAnimation += AnimationEventHandler;
            }
        }

        GameObject[] whDetectors = GameObject.FindGameObjectsWithTag("Whale");

        foreach (GameObject whDetector in whDetectors) {
            TrainWhale trainWhale = whDetector.GetComponent<TrainWhale>();
            // Whale-tagged objects without a TrainWhale component are skipped.
            if (trainWhale!=null) {
                trainWhale.PlayBobAnimation += AnimationEventHandler;
            }
        }
    }

    void Update()
    {
        playBedAni();
        WakeUpFallTimer();
        InstantRespawn();
        WakeUpDogTimer();
        WakeUpWhaleTimer();
    }

    void AnimationEventHandler(object src, PlayBobAnimationEventArgs paea)
    {
        // Skipping repeats stops a steady stream of the same request from restarting its
        // cross-fade.
        if (targetAnimation == paea.AniToPlay)
        {
            return;
        }

        if (cachedBobAni == null)
        {
            return;
        }

        targetAnimation = paea.AniToPlay;

        switch (paea.AniToPlay)
        {
            case PlayBobAnimationEventArgs.AnimationType.Idle:
                if (!cachedBobAni.IsPlaying("BobIdle"))
                {
                    cachedBobAni.CrossFade("BobIdle", fadeLengthIdle);
                }
                break;
            case PlayBobAnimationEventArgs.AnimationType.Walking:
                
                    cachedBobAni.CrossFade("BobWalk", fadeLengthWalking);
                
                break;
            case PlayBobAnimationEventArgs.AnimationType.Colliding:
                cachedBobAni.CrossFade("BobColliding", fadeLengthColliding);
                cachedBobAni.CrossFadeQueued("BobWalk", fadeLengthCollideWalk);
                // Walking is recorded as current because BobWalk is already queued. An immediate
                // Walking request is therefore ignored, while a further Colliding request still
                // plays.
                targetAnimation = PlayBobAnimationEventArgs.AnimationType.Walking;
                break;
            case PlayBobAnimationEventArgs.AnimationType.FallingToDeath:
                fallToDeath = true;
                cachedBobAni.CrossFade("BobWakeUpFall", fadeLengthFallToDeath);
                // Kinematic holds the body in place during the wake-up clip. WakeUpFallTimer later
                // clears it so that gravity pulls the body down.
                Rigidbody.isKinematic = true;
                Rigidbody.useGravity = true;
                break;
            case PlayBobAnimationEventArgs.AnimationType.FallOnBed:
                cachedBobAni.CrossFade("BobFallOnBed", fadeLengthFallOnBed);
                bedAnimationStarted = true;
                break;
            case PlayBobAnimationEventArgs.AnimationType.DeathByDog:
                cachedBobAni.CrossFade("BobWakeUpDog", fadeLengthDeathByDog);
                dogDeath = true;
                break;
            case PlayBobAnimationEventArgs.AnimationType.DeathByManHole:
                // Only sets the flag, which stops InstantRespawn from respawning the walker.
                manHoleDeath = true;
                break;
            case PlayBobAnimationEventArgs.AnimationType.JumpedToDeath:
                // Shares the dog timer, so this case also ends the game after dogDeathDelay.
                dogDeath = true;
                break;

            case PlayBobAnimationEventArgs.AnimationType.TrainStopLeft:
                cachedBobAni.CrossFade("BobTrainStopLeft", fadeLengthBobTrainStopLeft);
                break;

            case PlayBobAnimationEventArgs.AnimationType.TrainStopRight:
                cachedBobAni.CrossFade("BobTrainStopRight", fadeLengthBobTrainStopRight);
                break;

            case PlayBobAnimationEventArgs.AnimationType.TrainHitLeft:
                cachedBobAni.Play("BobTrainHitLeft");
                hitbyTrainSource.Play();
                // Train hits reuse the whale timer to end the game after whaleDeathDelay.
                whaleDeath = true;
                break;

            case PlayBobAnimationEventArgs.AnimationType.TrainHitRight:
                cachedBobAni.Play("BobTrainHitRight");
                hitbyTrainSource.Play();
                whaleDeath = true;
                break;

            case PlayBobAnimationEventArgs.AnimationType.RespawnLanding:
                // Guarded so that a repeated landing does not restart the clip.
                if (!cachedBobAni.IsPlaying("BobRespawnLand"))
                    cachedBobAni.CrossFade("BobRespawnLand", 0.1f);
                break;

            case PlayBobAnimationEventArgs.AnimationType.Landing:
                cachedBobAni.CrossFade("BobLand", 0.1f);
                break;
        }
    }

    void playBedAni()
    {
        // The flag is never cleared here, so the bed cross-fade is requested on every frame after
        // FallOnBed.
        if (bedAnimationStarted)
        {
            cachedBedAni.CrossFade("BedDeforming", fadeLengthActivateBed);
        }
    }

    void WakeUpFallTimer()
    {
        if (fallToDeath)
        {
            // Pauses this object's own AudioSource on every frame of the sequence.
            GetComponent<AudioSource>().Pause();
            if (fallTime == 0)
            {
                fallTime = Time.time;
            }
            // The release step waits for the first wake-up clip to end, and the repeat clip loops
            // until then.
            if (!cachedBobAni.IsPlaying("BobWakeUpFall"))
            {
                if (!cachedBobAni.IsPlaying("BobWakeUpFallRepeat"))
                    cachedBobAni.CrossFade("BobWakeUpFallRepeat", 1f);
                // Release happens at the later of the clip ending and fallDelay after the first
                // frame. With fallDelay 3 and a 2 s clip, the body drops at 3 s.
                if (Time.time >= (fallTime + fallDelay) && !fallInitiated)
                {
                    Rigidbody.isKinematic = false;
                    Rigidbody.WakeUp();
                    
                    SoundHandler2D.SetAudioVolume(FallDownAudioSource, fallDownAudioSourceStartVolume);

                    FallDownAudioSource.Play();
                    fallTime = 0;
                    // fallInitiated makes the release run only once, and respawnTime starts the
                    // InstantRespawn countdown.
                    fallInitiated = true;
                    respawnTime = Time.time;
                }
            }
        }
    }

    void InstantRespawn()
    {
        // With the defaults, the walker respawns timeToRespawn (3 s) after the release, so about 6
        // s after the fall began if the clip is short. A manhole death blocks the respawn.
        if (fallInitiated && Time.time >= (respawnTime + timeToRespawn) && !manHoleDeath)
        {
            Transform respawnPoint = GameObject.Find("SleepwalkerSpawnpoint").transform;

            WorldState.SetSubState(WorldState.SubState.None);

            // Resetting the snap progress lets the next fall slide from its own start position.
            fallcontroller.SnapLerpT = 0f;

            fallToDeath = false;
            fallInitiated = false;
            fallTime = 0;

            // Placed 20 units above the spawn point so the walker drops in. If no collision has
            // cleared FallController's freeFall flag, the landing then requests RespawnLanding.
            Transform.position = respawnPoint.position + new Vector3(0, 20, 0);

            EntityMovement cachedEntityMovement = GameObject.GetComponent<EntityMovement>();
            cachedEntityMovement.MoveDirection = respawnPoint.forward;
            // Faces the spawn point's forward direction, which also becomes the direction of
            // movement.
            Transform.LookAt(Transform.position + cachedEntityMovement.MoveDirection);

            Rigidbody.velocity = new Vector3(0, 0, 0);

            Extensions.SnapWholePosition(Transform, Rigidbody);

            PlayBobIsBack();
            SleepwalkerState.SetPause(pauseAfterRespawn);

            // Idle is set after the pause is requested, and FallController skips CheckFall while
            // the walker is Idle.
            SleepwalkerState.SetState(SleepwalkerState.State.Idle);
            cachedBobAni.Play("BobRespawnFall");

            GameObject.GetComponent<SleepwalkerFootprints>().InDanger = false;
        }
    }
    
    void WakeUpDogTimer()
    {
        if (dogDeath)
        {
            if (dogDeathTime == 0)
            {
                dogDeathTime = Time.time;
            }
            // dogDeath is never cleared here, so game over is requested on every frame once the
            // delay has passed.
            if (Time.time >= (dogDeathTime + dogDeathDelay))
            {
                WorldState.SetState(WorldState.State.GameOver);
            }
        }
    }

    void WakeUpWhaleTimer()
    {
        if (whaleDeath)
        {
            if (whaleDeathTime == 0)
            {
                whaleDeathTime = Time.time;
            }
            // Uses the same timing as the dog timer, with a whaleDeathDelay of 3 s.
            if (Time.time >= (whaleDeathTime + whaleDeathDelay))
            {
                WorldState.SetState(WorldState.State.GameOver);
            }
        }
    }

    void PlayBobIsBack()
    {
        BobIsBackSource.Play();
    }
}
