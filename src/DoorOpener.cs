/*
 * Opens the exit door once every key is collected. Key.KeyCountChanged reruns CheckKeys, which
 * toggles the blocking Solid object and, in hard mode, which door model renders. When the
 * sleepwalker enters with all keys, the Outro state is set, the door sound plays once and
 * PlayAnimation fires; while it stays, bedMusic plays and Update fades out other scene audio.
 */
using UnityEngine;

public class DoorOpener : Script
{
    public AudioClip bedMusic;
    public string[] soundsNotToFade;

    bool open;
    BoxCollider doorCollider;
    bool audioSourcesFound;//to make sure that the if-statement below only performs the needed operation once
    bool fadeOutSounds;
    AudioSource[] audioSources;
    public Renderer[] doorClosed;
    public Renderer[] doorOpen;
    GameObject solid;
    Transform model;
    Transform modelClosed;

    public event System.EventHandler<PlayDoorAnimationEventArgs> PlayAnimation;

    void Start()
    {
        open = false;
        model = Transform.FindChild("Model");
        modelClosed = Transform.FindChild("Model-closed");
        solid = Transform.FindChild("Solid").gameObject;
        doorCollider = model.GetComponent<BoxCollider>();
        doorClosed = modelClosed.GetComponentsInChildren<Renderer>();
        doorOpen = model.GetComponentsInChildren<Renderer>();
        audioSourcesFound = false;
        fadeOutSounds = false;
        // Subscribing lets later pickups refresh the door, while the immediate CheckKeys call
        // covers keys already counted.
        Key.KeyCountChanged += KeyPickUp;
        CheckKeys();
        // On normal difficulty the open model shows from the start, and CheckDoor never changes it
        // afterwards.
        DoorModelIsOpen(!SceneManager.Instance.IsHard);
    }

    void DoorModelIsOpen(bool opened)
    {
        foreach (Renderer renderer in doorClosed)
        {
            renderer.enabled = !opened;
        }
        foreach (Renderer renderer in doorOpen)
        {
            renderer.enabled = opened;
        }
    }

    void KeyPickUp(object sender, KeyPickupEventArgs e)
    {
        CheckKeys();
    }

    void Update()
    {
        // Audio sources are gathered once, on the first frame in the Playing state, so sources
        // created later are never faded.
        if (!audioSourcesFound && WorldState.CurrentState == WorldState.State.Playing)
        {
            // Find all sounds in the scene
            audioSources = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
            audioSourcesFound = true;
        }

        if (fadeOutSounds)
        {
            // Fade out every sound except sounds in "soundsNotToFade" and self (the door)
            foreach (AudioSource audio in audioSources)
            {
                if (audio != null && audio.clip != null && audio != Audio && !soundsNotToFade.Contains(audio.clip.name))
                {
                    // Volume drops 0.01 per frame, so a source at 1 reaches 0 after about 100
                    // frames and is then disabled.
                    audio.volume -= 0.01f;
                    if (audio.volume <= 0f)
                    {
                        audio.enabled = false;
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider collider)
	{
		if (!Key.HasAllKeys)
		    return;
        
	    if (collider.tag == "Sleepwalker")
		{
		    // Outro is set on every entry with all keys, even when the door is already open.
		    WorldState.SetState(WorldState.State.Outro);
		}

		if (open)
		    return;

		if (collider.tag == "Sleepwalker")
		{
            open = true;
			doorCollider.enabled = false;
            
			Audio.Play();
	        WorldState.SetState(WorldState.State.Outro);

		    if (PlayAnimation != null)
                PlayAnimation(this, new PlayDoorAnimationEventArgs(PlayDoorAnimationEventArgs.AnimationType.Open));
        }
	}

    void OnTriggerStay(Collider collider)
    {
        if (!Key.HasAllKeys)
            return;

        if (collider.tag == "Sleepwalker")
        {
            // Nothing restarts while the door sound or bedMusic is playing, so bedMusic begins
            // after the door sound ends and replays whenever it stops.
            if (Audio.isPlaying)
                return;

			Audio.clip = bedMusic;
            Audio.Play();

            fadeOutSounds = true;
        }
    }

    public void CheckKeys()
    {
        CheckDoor();
        solid.SetActive(Key.KeysLeft > 0);
    }

    private void CheckDoor()
    {
        if (!SceneManager.Instance.IsHard)
            return;

        if (Key.KeysLeft < 1)
        {
            DoorModelIsOpen(true);
        }
        else
        {
            DoorModelIsOpen(false);
        }
    }
}
