using UnityEngine;

public class AudioHolder : MonoBehaviour 
{
	/// <summary>
	/// Set true if you want to fade out other sounds when this plays
	/// </summary>
	bool fadeOtherSounds;    
    int startingScene;
	AudioSource[] audioSources;//used for fading out other sounds

	/// <summary>
	/// Tell the script how fast to fade out other sounds
	/// </summary>
	public float fadeoutSpeed = 6;

	void Start()
	{
		// Found once, so one-shot sources created later are not faded.
		audioSources = (AudioSource[])GameObject.FindObjectsOfType(typeof(AudioSource));
	}

    public void PlayClipOnce(AudioClip clip)
    {
        PlayClipOnce(clip, false);
    }

    public void PlayClipOnce(AudioClip clip, bool fadeOtherSounds)
    {
        GameObject g = new GameObject("OneShot", typeof(AudioSource), typeof(DestroyWhenDonePlaying));
        AudioSource aS = g.GetComponent<AudioSource>();
        GameObject.DontDestroyOnLoad(g);
        aS.clip = clip;
        aS.Play();
	    this.fadeOtherSounds = fadeOtherSounds;
        startingScene = Application.loadedLevel;
    }

	void Update()
	{
	    // Fading stops once another scene loads.
	    if (fadeOtherSounds && Application.loadedLevel == startingScene)
		{
	        FadeOutAllSounds();
	    }
	}

	/// <summary>
	/// At speed 6, volume 1 reaches 0 in about a sixth of a second.
	/// </summary>
	void FadeOutAllSounds()
	{
		//loops through all found audioSources and fade them out
		foreach(AudioSource a in audioSources)
		{
			// Sources destroyed since Start read as null.
			if (a != null)
				a.volume -= fadeoutSpeed * Time.deltaTime;
		}
	}
}
