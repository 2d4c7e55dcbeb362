/*
 * Drives one train along the straight rail between the RailStartPoint and RailEndPoint children,
 * moving its Rigidbody in FixedUpdate. When the train passes the end point its renderers are
 * hidden. On RailsEntered it restarts far enough upstream to reach the entry point after hitDelay
 * seconds. HitSleepwalker kills the sleepwalker, sets game over and switches from cruising to a
 * lerped brake. Update fades the engine audio in while running and out otherwise. Whale animation
 * events follow each start, stop and hit.
 */
using System;
using UnityEngine;

public class Train : Script
{
    [SerializeField] public AudioSource brakeSoundSource;
    [SerializeField] public AudioSource whistleSoundSource;
    [SerializeField] public AudioSource trainAudioSource;
    private float trainAudioStartVolume;
    private float trainVolume;

    // Values that need adjustment
    public float brakeLength;

    // Fading:
    private float fadeinSpeed = .2f;
    private float fadeoutSpeed = 1.0f;

    private Transform startPoint;
    private Transform endPoint;
    private Vector3 direction;

    private bool running;
    private bool braking;
    private float lastDistance;
    private float delayUntil;

    private float brakingSpeed;
    private Vector3 brakeOrigin;

    private Renderer[] renderers;

    public float presentationDelay = 4;
    public float hitDelay = 3;
    public float speed = 60;

    public static event EventHandler<PlayBobAnimationEventArgs> PlaySleepwalkerAnimation;
    public event EventHandler<WhaleAnimationEventArgs> PlayWhaleAnimation;

    private void Awake()
    {
        // The static event outlives any instance, so it is reset here. This also drops any handler
        // added before this Awake runs.
        PlaySleepwalkerAnimation = null;
    }

    private void Start()
    {
        startPoint = transform.root.FindChild("RailStartPoint");
        endPoint = transform.root.FindChild("RailEndPoint");

        // Listen for events
        transform.root.FindChild("RailBobCollider").GetComponent<RailBobCollider>().RailsEntered += ExecuteTrain;

        // Calculate the direction once
        direction = (endPoint.position - startPoint.position).normalized;

        renderers = GetComponentsInChildren<Renderer>();

        // Only the first run waits: MoveTrain returns until this time. Later restarts are delayed
        // only if they fall inside this same window.
        delayUntil = Time.time + presentationDelay;

        braking = false;
        StartTrain();

        // trainVolume starts at 0, and Update fades it toward this captured level. At fadeinSpeed
        // 0.2 per second, reaching a volume of 1 takes 5 seconds.
        trainAudioStartVolume = trainAudioSource.volume;

        foreach (LightBobCollider lightBobCol in GetComponentsInChildren<LightBobCollider>())
        {
            lightBobCol.TrainSoundEvent += TrainSound;
        }
    }

    private void TrainSound(object sender, PlayTrainSoundEventArgs e)
    {
        switch (e.SoundToPlay)
        {
            case PlayTrainSoundEventArgs.SoundType.Breaking:
                brakeSoundSource.Play();
                break;
            case PlayTrainSoundEventArgs.SoundType.Whistling:
                whistleSoundSource.Play();
                break;
        }
    }

    private void Update()
    {
        if (running)
        {
            trainVolume = Mathf.MoveTowards(trainVolume, trainAudioStartVolume, fadeinSpeed * Time.deltaTime);
        }
        else
        {
            trainVolume = Mathf.MoveTowards(trainVolume, 0, fadeoutSpeed * Time.deltaTime);
        }

        trainAudioSource.volume = trainVolume;

    }

    private void ExecuteTrain(object sender, RailsEnteredEventArgs eventArgs)
    {
        StartTrainFromPoint(eventArgs.Collider.transform.position);
    }

    private void FixedUpdate()
    {
        Brake();
        MoveTrain();


    }

    private void Brake()
    {
        if (!braking)
        {
            return;
        }

        // t is the distance covered since braking began divided by brakeLength. Lerp clamps t to
        // [0, 1], so speed falls linearly to 0 over brakeLength units. For example, speed 60 and
        // brakeLength 30 give 30 per second after 15 units.
        brakingSpeed = BrakeSpeedInterpolation(speed, 0, Vector3.Distance(brakeOrigin, Transform.position) / brakeLength);

        // The NaN test covers 0/0 on the first step when brakeLength is zero. Once speed reaches 0
        // the train stops moving.
        if (!float.IsNaN(brakingSpeed) && brakingSpeed > float.Epsilon)
        {
            Rigidbody.MovePosition(Rigidbody.position + direction * (brakingSpeed * Time.deltaTime));
        }
    }

    private float BrakeSpeedInterpolation(float from, int to, float t)
    {
        return Mathf.Lerp(from, to, t);
    }

    /**
     * Start the only train at startPoint
     */
    private void StartTrain()
    {
        StartTrain(startPoint.position);
    }

    /**
     * Barrier colliders send sleepwalker death to their parent.
     * Only train.cs (this) to do drive along a rail. From startpoint to endpoint
     */
    private void HitSleepwalker(Collider other)
    {
        // Calculate angle between Bob's FacingDirection and train to determine which animation to play
        EntityMovement bob = other.transform.root.GetComponentInChildren<EntityMovement>();
        PlayBobAnimationEventArgs.AnimationType animationToPlay;
        // The bob's forward and the direction to the train are compared in the XZ plane. A
        // negative angle means the train lies clockwise of the facing when seen from above, which
        // selects TrainHitRight.
        if (SignedAngle(bob.Transform.forward.XZ(), (Transform.position - bob.transform.position).XZ()) < 0)
        {
            animationToPlay = PlayBobAnimationEventArgs.AnimationType.TrainHitRight;
        }
        else
        {
            animationToPlay = PlayBobAnimationEventArgs.AnimationType.TrainHitLeft;
        }
        if (PlaySleepwalkerAnimation != null) PlaySleepwalkerAnimation(this, new PlayBobAnimationEventArgs(animationToPlay));

        SleepwalkerState.SetState(SleepwalkerState.State.Dead);
        WorldState.SetState(WorldState.State.GameOver);

        // Setting braking makes MoveTrain return, so Brake alone moves the train from here on.
        // running stays true, so the engine audio keeps its level.
        braking = true;
        brakeOrigin = Transform.position;

        if (PlayWhaleAnimation != null) PlayWhaleAnimation(this, new WhaleAnimationEventArgs(WhaleAnimationEventArgs.AnimationType.WhaleIdle));
    }

    private void StartTrainFromPoint(Vector3 point)
    {
        //1.set start position on the line
        Vector2 closetLinePoint = GetClosetLinePoint(startPoint.transform.position.XZ(), endPoint.transform.position.XZ(), point.XZ());
        Vector3 onLinePoint = new Vector3(closetLinePoint.x, startPoint.position.y, closetLinePoint.y);

        // The train is placed speed * hitDelay units before the projected point, for example 60 *
        // 3 = 180 units. At constant speed it then reaches that point after hitDelay seconds.
        StartTrain(onLinePoint - direction * speed * hitDelay);
    }

    private void StartTrain(Vector3 position)
    {
        Transform.position = position;
        SetShown(true);
        // An infinite last distance means the first movement step can never trigger StopTrain.
        lastDistance = Mathf.Infinity;
        running = true;

        if (PlayWhaleAnimation != null) PlayWhaleAnimation(this, new WhaleAnimationEventArgs(WhaleAnimationEventArgs.AnimationType.WhaleDrive));
    }

    private void MoveTrain()
    {
        if (!running || braking)
        {
            return;
        }

        if (Time.time < delayUntil)
        {
            return;
        }

        Rigidbody.MovePosition(Rigidbody.position + direction * (speed * Time.deltaTime));

        // The squared distance to the end shrinks while the train approaches. The first step where
        // it no longer shrinks means the end was passed, so StopTrain snaps the train onto
        // endPoint.
        float distance = Vector3.SqrMagnitude(endPoint.position - Transform.position);

        if (distance >= lastDistance)
        {
            StopTrain();
        }

        lastDistance = distance;
    }

    private void StopTrain()
    {
        running = false;
        SetShown(false);
        Transform.position = endPoint.position;

        if (PlayWhaleAnimation != null) PlayWhaleAnimation(this, new WhaleAnimationEventArgs(WhaleAnimationEventArgs.AnimationType.WhaleIdle));
    }

    private void SetShown(bool show)
    {
        foreach (Renderer r in renderers)
        {
            r.enabled = show;
        }
    }

    private static Vector2 GetClosetLinePoint(Vector2 lineStart, Vector2 lineEnd, Vector2 point)
    {
        Vector2 lineStartToPoint = point - lineStart;
        Vector2 lineAsVector = lineEnd - lineStart;

        float lineSquareLength = lineAsVector.sqrMagnitude;
        float projectedLength = Vector2.Dot(lineStartToPoint, lineAsVector);
        // The projection is divided by the squared length and clamped, so the result lies on the
        // segment. A point beyond either end maps to that end.
        float normalizedProjectedLength = Mathf.Clamp01(projectedLength / lineSquareLength);

        Vector2 closetPoint = lineStart + lineAsVector * normalizedProjectedLength;

        return closetPoint;
    }

    private float SignedAngle(Vector2 a, Vector2 b)
    {
        // Atan2 of the 2D cross product and the dot product gives the signed angle from a to b, in
        // degrees within [-180, 180].
        return Mathf.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y) * Mathf.Rad2Deg;
    }
}
