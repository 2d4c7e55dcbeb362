/*
 * Detects when the sleepwalker loses the ground and drives it through the falling states.
 * FixedUpdate finds the bottom of the ground collider and, unless the walker is Idle, CheckFall
 * casts rays down from it. A short miss starts a fall. A miss at any distance after deathDelay
 * escalates to a fall to death, which raises the static PlayAnimation event and plays a random
 * wake-up sound. While the walker falls, LerpSnapWhenFalling slides its horizontal position toward
 * the nearest whole grid cell, and the first collision after a fall to death raises
 * RespawnLanding.
 */
using UnityEngine;
using System;

public class FallController : Script
{
    public AudioSource wakeUpSoundSource;
    public AudioClip[] wakeUpSounds;


    /// <summary>
    /// Static, so it is shared by every instance, and subscribers attach to the class rather than
    /// to an object.
    /// </summary>
    public static event EventHandler<PlayBobAnimationEventArgs> PlayAnimation;

    Transform colliderTransform;
    Bounds colliderBounds;

    public float deathDelay;
    float deathTimerStart;

    public float fallDistanceCheck = 10f;
    /// <summary>
    /// The mask clears layers 2, 11, 12, 19, 25, 27, 28 and 30, so the raycasts here hit every
    /// other layer.
    /// </summary>
    int layerMask = ~(1 << 2 | 1 << 11 | 1 << 12 | 1 << 19 | 1 << 25 | 1 << 27 | 1 << 28 | 1 << 30);


    EntityMovement cachedEntityMovement;

    Vector3 bottomOrigin;

    /// <summary>
    /// The horizontal start and the grid-snapped end of the slide, each stored as (x, z) in a
    /// Vector2.
    /// </summary>
    Vector2 snapStartPos;
    Vector2 snapEndPos;
    float snapLerpT;

    public float SnapLerpT { get { return snapLerpT; } set { snapLerpT = value; } }

    bool freeFall = false;

    /// <summary>
    /// Found by child name on first use and cached after that.
    /// </summary>
    Transform ColliderTransform { get { if (colliderTransform == null) { colliderTransform = Transform.FindChild("GroundCollider").transform; } return colliderTransform; } }

    public Bounds ColliderBounds
    {
        get
        {
            // The cached bounds are refreshed only when this object has no Collider of its own;
            // otherwise the last stored value is returned.
            if (!GetComponent<Collider>())
            {
                colliderBounds = ColliderTransform.GetComponent<Collider>().bounds;
            }
            return colliderBounds;
        }
    }

    void Awake()
    {
        // Clearing the static event drops handlers left by earlier instances, so listeners must
        // subscribe after this runs, as a Start method does.
        PlayAnimation = null;
    }

    void Start()
    {
        cachedEntityMovement = GameObject.GetComponent<EntityMovement>();
        freeFall = false;
    }

    void LerpSnapWhenFalling()
    {
        // The slide continues into FallingToDeath only when that state was entered from Falling.
        if (SleepwalkerState.CurrentState == SleepwalkerState.State.Falling
              || (SleepwalkerState.CurrentState == SleepwalkerState.State.FallingToDeath
              && SleepwalkerState.PreviousState == SleepwalkerState.State.Falling))
        {
            // At 1.1 per second the slide finishes in about 0.91 s. The value is clamped to 0..1
            // because the property setter is public.
            SnapLerpT += 1.1f * Time.deltaTime;

            if (SnapLerpT >= 1)
            {
                SnapLerpT = 1;
            }
            if (SnapLerpT <= 0)
            {
                SnapLerpT = 0;
            }

            Vector2 currentPos = Vector2.Lerp(snapStartPos, snapEndPos, SnapLerpT);
            // Only x and z are replaced, so the vertical position stays with the physics.
            Transform.position = new Vector3(currentPos.x, Transform.position.y, currentPos.y);
        }
    }

    void FixedUpdate()
    {
        bottomOrigin = ColliderTransform.position;
        // This is the bottom of the ground collider. For example, a centre y of 1.0 and an extent
        // of 0.5 put the ray origin at y 0.5, directly under the collider transform.
        bottomOrigin.y = ColliderBounds.center.y - colliderBounds.extents.y;

        if (SleepwalkerState.CurrentState != SleepwalkerState.State.Idle)
        {
            CheckFall();

        }

        LerpSnapWhenFalling();
    }

    void CheckFall()
    {
        bottomOrigin = ColliderTransform.position;
        bottomOrigin.y = ColliderBounds.center.y - colliderBounds.extents.y;

        // A new fall is checked only outside the airborne and dead states, and only while the
        // entity is not being blown.
        if (SleepwalkerState.CurrentState != SleepwalkerState.State.Falling
            && SleepwalkerState.CurrentState != SleepwalkerState.State.Dead
            && SleepwalkerState.CurrentState != SleepwalkerState.State.FallingToDeath
            && SleepwalkerState.CurrentState != SleepwalkerState.State.Jumping
            && cachedEntityMovement.state.CurrentState != EntityMovementStates.State.BeingBlown)
        {

            // If no ground lies within fallDistanceCheck (default 10) below the feet, the walker
            // has stepped off an edge.
            if (!Physics.Raycast(bottomOrigin, Vector3.down, fallDistanceCheck, layerMask))
            {

                cachedEntityMovement.moves = false;

                snapStartPos = new Vector2(Transform.position.x, Transform.position.z);
                // The snap target is the nearest whole grid position, so the fall slides the
                // walker horizontally onto a grid cell.
                snapEndPos = new Vector2(Grid.GetNearestWholeGridPosition(Transform.position).x, Grid.GetNearestWholeGridPosition(Transform.position).z);

                SleepwalkerState.SetState(SleepwalkerState.State.Falling);

                cachedEntityMovement.state.CurrentState = EntityMovementStates.State.Falling;

                // Starts the clock that deathDelay is measured against in the Falling branch.
                deathTimerStart = Time.time;
            }
        }
        else if (SleepwalkerState.CurrentState == SleepwalkerState.State.Falling)
        {
            // Escalates only when nothing lies below at any distance and deathDelay has passed
            // since the fall began.
            if (!Physics.Raycast(bottomOrigin, Vector3.down, Mathf.Infinity, layerMask)
                && Time.time >= deathTimerStart + deathDelay)
            {
                if (PlayAnimation != null) PlayAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.FallingToDeath));

                SleepwalkerState.SetState(SleepwalkerState.State.FallingToDeath);

                // The integer Random.Range excludes its upper bound, so any index from 0 to Length
                // - 1 can be picked.
                wakeUpSoundSource.clip = wakeUpSounds[UnityEngine.Random.Range(0, wakeUpSounds.Length)];
                wakeUpSoundSource.Play();

                // Marks the next collision as the landing after a fall to death.
                freeFall = true;
            }
            else if (Physics.Raycast(bottomOrigin - new Vector3(0, 0.43f, 0), new Vector3(0, -1, 0), 0.1f, layerMask))
            {
                // When gonig to falling state from walking state with a change smaller then the error margin, then go back.. (small precision error when snapping)
                SleepwalkerState.SetState(SleepwalkerState.State.Walking);
                // Restores the movement state and re-enables moving, which undoes both changes
                // made when the fall started.
                cachedEntityMovement.state.CurrentState = EntityMovementStates.State.Walking;
                cachedEntityMovement.moves = true;
            }
        }

    }

    void OnCollisionEnter(Collision collision)
    {
        if (freeFall)
        {
            freeFall = false;
            // Unlike the fall-to-death call, this one passes this object as the sender.
            PlayAnimation(this, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.RespawnLanding));
        }
    }


}
