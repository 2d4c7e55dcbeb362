/*
 * Moves the player from a start point to the spawnpoint along a jump arc once the world is in
 * PrePlay and the camera has finished zooming. Start picks the start point, caches the arc's
 * coefficients and publishes the duration. Update advances t and sets the position. At t = 1 it
 * hands the body back to physics and sets the Landing state.
 */
using UnityEngine;

public class PlayerSpawnController : Script {

    ///<summary>
    ///	Hvor lang tid spillerens spawn animation vil tage.
    ///</summary>
    public float spawnDuration;
    public float bobHeadHeightOfset;
    public float sleepwalkerPauseDuration = 2;

    public float jumpHeight;

    Vector3 start;
    Vector3 end;

    float CachedConstA;
    float CachedConstB;

	float t;

    bool spawnSoundPlayed;
    public AudioSource spawnSound;
    private CameraScript cameraScript;

    private bool isLevelOne;

    private void OnDrawGizmos()
    {
    }

    // Use this for initialization
    void Start () {
        Transform.GetComponent<Rigidbody>().isKinematic = true;
        WorldState.SetState(WorldState.State.FadeIn);

        // On these two scenes the player drops from 10 units above the spawnpoint and the spawn
        // takes 1.5 times as long.
        isLevelOne = Application.loadedLevelName == "W1 01 - Basic intro" || Application.loadedLevelName == "W1 01 - Basic intro HARD";

        if (isLevelOne) {
            start = PlayerSpawnpoint.Instance.Transform.position + Vector3.up * 10;
            end = PlayerSpawnpoint.Instance.Transform.position;
            spawnDuration *= 1.5f;
        }
        else {
            start = new Vector3(SleepwalkerSpawnpoint.Instance.Transform.position.x,
                SleepwalkerSpawnpoint.Instance.Transform.position.y + bobHeadHeightOfset,
                SleepwalkerSpawnpoint.Instance.Transform.position.z);
            end = PlayerSpawnpoint.Instance.Transform.position;
        }

        PlayerAnimationHandler.SpawnTime = spawnDuration;

        float c = end.y - start.y;

        // These are the coefficients of f(t) = A t² + B t with A + B = c, so the arc ends at end.y
        // and peaks jumpHeight above start. With jumpHeight 1 and c = 0, A = -4 and B = 4, so the
        // arc peaks at 1 when t = 0.5.
        CachedConstA = -2 * Mathf.Sqrt(Mathf.Abs(-jumpHeight)) * Mathf.Sqrt(Mathf.Abs(c - jumpHeight)) + c - 2*jumpHeight;
        CachedConstB = c - (-2 * Mathf.Sqrt(Mathf.Abs(-jumpHeight)) * Mathf.Sqrt(Mathf.Abs(c - jumpHeight)) + c - 2 * jumpHeight);

        spawnSoundPlayed = false;
        cameraScript = Camera.main.GetComponent<CameraScript>();
    }
	
	// Update is called once per frame
	void Update () {

        if (WorldState.CurrentState == WorldState.State.PrePlay && cameraScript.DoneZooming) {

            PlayerState.SetState(PlayerState.State.Spawning);

            // t goes from 0 to 1 over spawnDuration seconds.
            t += Time.deltaTime / spawnDuration;

            if (t >= 1)
            {
                t = 1;
            }

            if (t <= 0)
			{
				t = 0;
			}

            Transform.position = new Vector3(Vector3.Lerp(start, end, t).x,
                start.y + JumpHeightFunc(t),
                Vector3.Lerp(start, end, t).z);

            if (t >= 1)
            {
                Transform.GetComponent<Rigidbody>().isKinematic = false;

                PlayerState.SetState(PlayerState.State.Landing);

                SleepwalkerState.SetPause(sleepwalkerPauseDuration);
            }

            if (!spawnSoundPlayed) {
                spawnSound.Play();
                spawnSoundPlayed = true;
            }

        }
	}

    float JumpHeightFunc(float x)
    {
        return CachedConstA * Mathf.Pow(t, 2) + CachedConstB * t;
    }


}
