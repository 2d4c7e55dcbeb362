/*
 * Plays the character's animation clips in response to events raised by movement, state, fall,
 * train, bed, dog, clock and whale components, all routed into one handler. The handler skips a
 * request that matches the last accepted one, then crossfades the matching clip and may set death
 * flags. Each frame, Update polls those flags: a fall releases physics after a delay and then
 * respawns the character above the spawn point, while dog and whale hits switch the world to
 * GameOver after a delay. Event subscription happens in Start, so the animations cached in Awake
 * are ready before any event arrives.
 */
using UnityEngine;

public class EndSceneSleepwalkerAnimations : Script {

    public float WalkAnimationSpeed = 1.3f;

    /// <summary>
    /// Crossfade durations in seconds, one per clip or transition.
    /// </summary>
    float fadeLengthIdle = 0.1f;
    float fadeLengthColliding = 0.1f;
    float fadeLengthWalking = 0.5f;
    float fadeLengthFallToDeath = 3.0f;
    float fadeLengthFallOnBed = 0.3f;
    float fadeLengthDeathByDog = 0.1f;
    float fadeLengthActivateBed = 0.1f;
    float fadeLengthCollideWalk = 0.8f;
    float fadeLengthBobTrainStopLeft = 0.6f;
    float fadeLengthBobTrainStopRight = 0.6f;

    public float bedDelay;
    public float fallDelay = 3.0f;

    /// <summary>
    /// Zero means the fall timer has not started yet. It is set on the first Update after the fall
    /// flag.
    /// </summary>
    private float fallTime; 

    private float dogDeathDelay = 3.0f;
    private float dogDeathTime;

    private float whaleDeathDelay = 3.0f;
    private float whaleDeathTime;

    public float timeToRespawn = 3.0f;
    private float respawnTime;

    public float pauseAfterRespawn = 4.0f;

    Animation cachedBobAni;
    Animation cachedBedAni;

	/// <summary>
	/// Last accepted animation request, used by AnimationEventHandler to ignore repeats. It starts
	/// as int.MaxValue cast to the enum, not as the enum's default value.
	/// </summary>
	PlayBobAnimationEventArgs.AnimationType targetAnimation = (PlayBobAnimationEventArgs.AnimationType)int.MaxValue;

    bool fallToDeath;
	bool fallInitiated;
    bool dogDeath;
    bool whaleDeath;
	/// <summary>
	/// Set by the manhole death event, and blocks InstantRespawn while true.
	/// </summary>
	public bool manHoleDeath;
    bool bedAnimationStarted;

    FallController fallcontroller;

    void Awake()
    {
        cachedBobAni = GameObject.Find("bob-animated").GetComponent<Animation>();
        cachedBedAni = GameObject.Find("BedModel05").GetComponent<Animation>();

        fallcontroller = GetComponentInChildren<FallController>();

        // The walk clip plays at WalkAnimationSpeed from the start.
        cachedBobAni["BobWalk"].speed = WalkAnimationSpeed;
    }
    void Start()
    {
        EndSceneEntityMovement entityMovement = GameObject.GetComponent<EndSceneEntityMovement>();
        entityMovement.PlayAnimation += AnimationEventHandler;

        EndSceneSleepwalkerState.PlayAnimation += AnimationEventHandler;
        FallController.PlayAnimation += AnimationEventHandler;

        RailBobCollider.PlayAnimation += AnimationEventHandler;
		Train.PlaySleepwalkerAnimation += AnimationEventHandler;

        EndSceneGoalTrigger goalTrigger = GameObject.Find("Bed").GetComponent<EndSceneGoalTrigger>();
        goalTrigger.PlayAnimation += AnimationEventHandler;

        GameObject[] dogs = GameObject.FindGameObjectsWithTag("Dog");
        foreach (GameObject dog in dogs)
        {
            // Only objects named exactly "Dog" are hooked up, even when others carry the Dog tag.
            if (dog.name.Equals("Dog"))
            {
                DogBobCollider dogCollider = dog.GetComponentInChildren<DogBobCollider>();
                dogCollider.PlayBobAnimation += AnimationEventHandler;
            }
        }
       
		GameObject[] wheelClocks = GameObject.FindGameObjectsWithTag("WheelClock");
		foreach (GameObject wheelClock in wheelClocks)
        {
			if (wheelClock.name.Equals("WheelClock"))
            {
				// The clock collider is reached through the fixed child path Model/Detectbob.
				ClockBobCollider clockCollider = wheelClock.transform.Find("Model").Find("Detectbob").GetComponent<ClockBobCollider>();
				clockCollider.PlayBobAnimation += AnimationEventHandler;
            }
        }

        GameObject[] whale = GameObject.FindGameObjectsWithTag("Whale");
        foreach (GameObject whaleObj in whale)
        {
            var  whaleComponent = whaleObj.GetComponent<TrainWhale>();
            // Whale-tagged objects without a TrainWhale component are skipped.
            if(whaleComponent != null)
            {
                whaleComponent.PlayBobAnimation += AnimationEventHandler;
            }
        }
    }

    void Update()
    {
        // playBedAni runs before the timers. The timers are independent, so each flag is checked
        // every frame.
        playBedAni();
        WakeUpFallTimer();
        InstantRespawn();

        WakeUpDogTimer();
        WakeUpWhaleTimer();
    }

    void AnimationEventHandler(object src, PlayBobAnimationEventArgs paea)
    {
        // A request equal to the last accepted one is dropped, so the same clip is not restarted
        // by events repeated every frame.
        if (targetAnimation == paea.AniToPlay)
        {
            return;
        }

        targetAnimation = paea.AniToPlay;

		switch  (paea.AniToPlay)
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
                // Walk is queued to follow the collision clip. Recording Walking as the target
                // means later Walking requests do not cut the collision clip short.
                cachedBobAni.CrossFadeQueued("BobWalk", fadeLengthCollideWalk);
                targetAnimation = PlayBobAnimationEventArgs.AnimationType.Walking;
		        break;
	        case PlayBobAnimationEventArgs.AnimationType.FallingToDeath:
                fallToDeath = true;
                cachedBobAni.CrossFade("BobWakeUpFall", fadeLengthFallToDeath);
                // The rigidbody is frozen so the wake-up clip can play. WakeUpFallTimer releases
                // it after fallDelay.
                Rigidbody.isKinematic = true;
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
		        // Only the flag is set. No clip is played here, and InstantRespawn is blocked.
		        manHoleDeath = true;
                break;
	        case PlayBobAnimationEventArgs.AnimationType.JumpedToDeath: 
		        break;
            case PlayBobAnimationEventArgs.AnimationType.TrainStopLeft: 
                cachedBobAni.CrossFade("BobTrainStopLeft", fadeLengthBobTrainStopLeft);
                break;
            case PlayBobAnimationEventArgs.AnimationType.TrainStopRight: 
                cachedBobAni.CrossFade("BobTrainStopRight", fadeLengthBobTrainStopRight);
                break;
            case PlayBobAnimationEventArgs.AnimationType.TrainHitLeft: 
                cachedBobAni.Play("BobTrainHitLeft");
                whaleDeath = true;
                break;
            case PlayBobAnimationEventArgs.AnimationType.TrainHitRight: 
                cachedBobAni.Play("BobTrainHitRight");
                whaleDeath = true;
                break;
	        case PlayBobAnimationEventArgs.AnimationType.Landing:
                cachedBobAni.CrossFade("BobRespawnLand01", 0.1f);
                // The target is recorded as Idle, so an Idle request right after landing does not
                // interrupt the landing clip.
                targetAnimation = PlayBobAnimationEventArgs.AnimationType.Idle;
		        break;
	        default:
		        break;
        }
    }

    void playBedAni()
    {
        if(bedAnimationStarted)
        {
            // CrossFade is called again every frame after the bed event, always on the same clip.
            cachedBedAni.CrossFade("BedDeforming", fadeLengthActivateBed);
        }
    }

    void WakeUpFallTimer()
    {
        if (fallToDeath)
        {
            // Audio is paused on every frame of the fall sequence.
            GetComponent<AudioSource>().Pause();
            if (fallTime == 0)
            {
                fallTime = Time.time;
            }
            // The delay counts from the first Update with the flag set, but physics is released
            // only after BobWakeUpFall stops playing. For example, with the flag at t = 10 and
            // fallDelay 3, the clip ending at 11 releases at 13, and a clip still playing at 13
            // releases on its first frame after it ends.
            if (!cachedBobAni.IsPlaying("BobWakeUpFall"))
            {
                if (!cachedBobAni.IsPlaying("BobWakeUpFallRepeat"))
                {
                    cachedBobAni.CrossFade("BobWakeUpFallRepeat", 1.0f);
                }
                if ((Time.time >= (fallTime + fallDelay)) && !fallInitiated)
                {
                    // Releasing the rigidbody lets the character drop. respawnTime starts the
                    // countdown for InstantRespawn.
                    Rigidbody.isKinematic = false;
                    Rigidbody.WakeUp();
                    fallTime = 0;
                    fallInitiated = true;
                    respawnTime = Time.time;
                }
            }
        }
    }

    void InstantRespawn()
    {
        // Runs timeToRespawn seconds after physics was released, unless a manhole death was
        // flagged.
        if (fallInitiated && Time.time >= (respawnTime + timeToRespawn) && !manHoleDeath)
        {
            var spawnpoint = GameObject.Find("SleepwalkerSpawnpoint").transform;
            WorldState.SetSubState(WorldState.SubState.None);


            // The fall flags and timer are cleared here, so the fall sequence can run again later.
            fallcontroller.SnapLerpT = 0;
            fallToDeath = false;
            fallInitiated = false;
            fallTime = 0;
            // The character is placed 20 units above the spawn point, facing its forward
            // direction, with velocity cleared so it drops straight down.
            Transform.position = spawnpoint.position + new Vector3(0, 20, 0);
            var em = GameObject.GetComponent<EntityMovement>();
            em.MoveDirection = spawnpoint.forward;
            Transform.LookAt(Transform.position+em.MoveDirection);
            Rigidbody.velocity = new Vector3(0, 0, 0);
            Extensions.SnapWholePosition(Transform);
            PlayBobIsBack();
            // The sleepwalker is paused for pauseAfterRespawn seconds and put in Idle while the
            // respawn fall clip plays.
            EndSceneSleepwalkerState.SetPause(pauseAfterRespawn);
            EndSceneSleepwalkerState.SetState(SleepwalkerState.State.Idle);
            cachedBobAni.Play("BobRespawnFall01");
            GameObject.GetComponent<SleepwalkerFootprints>().InDanger = false;
        }
    }

    void WakeUpDogTimer()
    {
        if (dogDeath)
        {
            // Same zero-means-unset timer as the fall. GameOver is set dogDeathDelay seconds after
            // the first frame with the flag.
            if (dogDeathTime == 0)
            {
                dogDeathTime = Time.time;
            }
            if(Time.time >= (dogDeathTime + dogDeathDelay))
            {
                WorldState.SetState(WorldState.State.GameOver);
            }
        }
    }

    void WakeUpWhaleTimer()
    {
        if (whaleDeath)
        {
            // Both train-hit directions share this timer, and GameOver is set whaleDeathDelay
            // seconds later.
            if (whaleDeathTime == 0)
            {
                whaleDeathTime = Time.time;
            }
            
            if (Time.time >= (whaleDeathTime + whaleDeathDelay))
            {
                WorldState.SetState(WorldState.State.GameOver);
            }
            
        }
    }

    void PlayBobIsBack()
    {
    }
}
