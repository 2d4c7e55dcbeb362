/*
 * Moves the player from a start point to the player spawnpoint while the world is in PrePlay,
 * sliding horizontally by linear interpolation and vertically along a parabola whose coefficients
 * Start precomputes. Start fixes the endpoints and coefficients. Update then advances a normalized
 * time t each frame, and once t reaches 1 it hands the body to physics, switches the player to
 * Landing and starts the sleepwalker's timed pause through EndSceneSleepwalkerState.SetPause.
 */
using UnityEngine;

public class EndScenePlayerSpawnController : Script
{
    public float spawnDuration;

    public float bobHeadHeightOfset;

    public float sleepwalkerPauseDuration = 2.0f;

    public float jumpHeight;

    private Vector3 start;

    private Vector3 end;

    private float CachedConstA;
    
    private float CachedConstB;

    private float t;

    private bool spawnSoundPlayed;

    public AudioSource spawnSound;

    private bool isLevelOne;

    void OnDrawGizmos()
    {
    }

    void Start()
    {
        // Kept kinematic so the scripted path, not physics, drives the body until the landing step
        // turns physics back on.
        Transform.GetComponent<Rigidbody>().isKinematic = true;
        WorldState.SetState(WorldState.State.FadeIn);

        isLevelOne = (Application.loadedLevelName == "W1 01 - Basic intro" || Application.loadedLevelName == "W1 01 - Basic intro HARD");

        if (isLevelOne)
        {
            start = PlayerSpawnpoint.Instance.Transform.position + Vector3.up*10;
            end = PlayerSpawnpoint.Instance.Transform.position;

            // On level one the player drops from 10 units above the spawnpoint and the spawn takes
            // 1.5 times as long, so 2 seconds becomes 3.
            spawnDuration = spawnDuration*1.5f;
        }
        else
        {
            start = new Vector3(
                SleepwalkerSpawnpoint.Instance.Transform.position.x,
                SleepwalkerSpawnpoint.Instance.Transform.position.y + bobHeadHeightOfset,
                SleepwalkerSpawnpoint.Instance.Transform.position.z);
            end = PlayerSpawnpoint.Instance.Transform.position;
        }

        PlayerAnimationHandler.SpawnTime = spawnDuration;

        var totalHeight = end.y - start.y;
        // A and B are the coefficients of f(t) = A·t² + B·t. Because B = totalHeight − A, f(1) =
        // totalHeight, so the path ends exactly at end.y. Example: on level one with jumpHeight 0,
        // totalHeight is −10, A = −10 and B = 0, which gives a plain fall f(t) = −10t².
        CachedConstA = -2*Mathf.Sqrt(Mathf.Abs(-jumpHeight))
            *Mathf.Sqrt(Mathf.Abs(totalHeight - jumpHeight)) + totalHeight - (2*jumpHeight);

        CachedConstB = totalHeight - ((-2*Mathf.Sqrt(Mathf.Abs(-jumpHeight))*
                                       Mathf.Sqrt(Mathf.Abs(totalHeight - jumpHeight))) + totalHeight - 2*jumpHeight);

        spawnSoundPlayed = false;
    }

    void Update()
    {
        if (WorldState.CurrentState == WorldState.State.PrePlay)
        {
            //Lerp is weird when extrapolating, so we use our own "positive parabola" to the left of the graph
            //f(x) = ax^2 + bx

            PlayerState.SetState(PlayerState.State.Spawning);

            // t is the fraction of spawnDuration elapsed so far, clamped to the range [0, 1]
            // below.
            t += Time.deltaTime/spawnDuration;

            if (t >= 1)
                t = 1;

            if (t <= 0)
                t = 0;

            Transform.position = new Vector3(Vector3.Lerp(start, end, t).x,
                                             start.y + JumpHeightFunc(t),
                                             Vector3.Lerp(start, end, t).z);

            if (t >= 1)
            {
                Transform.GetComponent<Rigidbody>().isKinematic = false;
                PlayerState.SetState(PlayerState.State.Landing);
                EndSceneSleepwalkerState.SetPause(sleepwalkerPauseDuration);
            }

            // The flag makes the sound play only on the first PrePlay frame.
            if (!spawnSoundPlayed)
            {
                spawnSound.Play();
                spawnSoundPlayed = true;
            }
        }
    }

    float JumpHeightFunc(float x) 
    {
        return CachedConstA*Mathf.Pow(t,2) + CachedConstB*t;
    }
}
