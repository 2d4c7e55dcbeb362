/*
 * Once PlayerState becomes Despawning, Update moves this object each frame along a parabolic hop
 * from where it stood to one unit below the FallOnBedHead object, then hides its renderers and
 * sets playerDespawned. The start position and arc coefficients are fixed on the first Despawning
 * frame, while progress t advances by spawAniSpeed per second from 0 to 1.
 */
using UnityEngine;
using System.Collections;

public class EndScenePlayerDespawnController : Script {
	public float spawAniSpeed;
	public float bobHeadHeightOfset;
	public float jumpHeight;
	public Vector2 shadowOffset = new Vector2 (0.3f, 0.3f);
	Transform target;
	Vector3 start;
	Vector3 end;

	float CachedConstA;
	float CachedConstB;

	private float t;
	private bool initJump = false;

	public bool playerDespawned;
	PlayerInteraction playerInteraction;

	public AudioSource despawnSound;
	bool despawnSoundPlayed;

	private void Awake(){
		target = GameObject.Find ("FallOnBedHead").transform;
		playerInteraction = GetComponent<PlayerInteraction>();
		despawnSoundPlayed = false;
	}

	void Update () {

		if (!playerDespawned && PlayerState.CurrentState == PlayerState.State.Despawning) {
			end = target.position - Vector3.up;
			if(!initJump){
				start = Transform.position;
				float deltaH = end.y - start.y;
				// These coefficients make h(t)=A·t²+B·t with h(0)=0 and h(1)=A+B=deltaH; for
				// example, jumpHeight 1 and deltaH 0 give A=-4 and B=4, peaking at h(0.5)=1.
				CachedConstA = -2 * Mathf.Sqrt(Mathf.Abs(-jumpHeight)) * Mathf.Sqrt(Mathf.Abs(deltaH - jumpHeight)) + deltaH - 2 * jumpHeight;
				CachedConstB = deltaH - (-2 * Mathf.Sqrt(Mathf.Abs(-jumpHeight)) * Mathf.Sqrt(Mathf.Abs(deltaH - jumpHeight)) + deltaH - 2 * jumpHeight);
				GetComponent<Rigidbody>().isKinematic = true;
				// Detached so it is neither carried along the arc nor hidden with the child
				// renderers.
				if(playerInteraction && playerInteraction.objectInFront != null) playerInteraction.objectInFront.transform.parent = null;
				initJump = true;
			}
			t += spawAniSpeed * Time.deltaTime; // speed

			Transform.LookAt(new Vector3 (end.x, 0, end.z), Vector3.up);

			// Clamping makes the final frame land exactly on end even when the step overshoots.
			if (t >= 1) {
				t = 1;
			}else if (t <= 0) {
				t = 0;
			}

			// lerp
			Transform.position = new Vector3(Vector3.Lerp (start, end, t).x, start.y + JumpHeightFunc(t), Vector3.Lerp (start, end, t).z);

			if(t >= 1){
				playerDespawned = true;

				Renderer[] rends = GameObject.GetComponentsInChildren<Renderer> ();
				foreach (Renderer r in rends) {
					r.enabled = false;
				}
			}

			if(!despawnSoundPlayed){
				despawnSound.Play();
				despawnSoundPlayed = true;
			}
        }
    }

	private float JumpHeightFunc(float x){
		return CachedConstA * Mathf.Pow(t, 2) + CachedConstB * t;
	}

    private static IEnumerator FadeOutDelay()
    {
        if (!Input.anyKeyDown)
        {
            yield return new WaitForSeconds(1);
        }

        WorldState.SetState(WorldState.State.FadeOut);
        Camera.main.transform.FindChild("SceneFade").GetComponent<SceneFader>().load = SceneFader.Load.LoadingScreen;
    }
}
