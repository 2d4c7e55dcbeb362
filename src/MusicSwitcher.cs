/*
 * Switches the world music once, the first time an object whose root is named Player enters this
 * trigger. This happens only if a clip is set and a WorldMusic object with a WorldMusicPlayer was
 * found at start.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class MusicSwitcher : MonoBehaviour
{
    public AudioClip newMusic;

    [HideInInspector]
    public bool hasBeenTriggered;
    WorldMusicPlayer music;

	// Use this for initialization
	void Start ()
    {
        GameObject gObject = GameObject.Find("WorldMusic");
        if (gObject != null)
        {
            music = gObject.GetComponent<WorldMusicPlayer>();
        }
	}

    void OnTriggerEnter(Collider col)
    {
        
        if (hasBeenTriggered == false && col.transform.root.name == "Player" && newMusic != null && music != null)
        {
            music.SwitchMusic(newMusic);
            hasBeenTriggered = true;
        }
    }
	
}
