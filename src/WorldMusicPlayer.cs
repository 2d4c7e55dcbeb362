/*
 * Plays the main music on one AudioSource and a looping danger sound on a second source added in
 * Start. The danger sound switches on and off as the world sub-state enters and leaves
 * OnTheWayToDestruction. Each frame it also sets the pitch of the audio sources collected once,
 * when the world first reaches Playing, to TimeManager.Pitch.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class WorldMusicPlayer : Script {
	public AudioClip mainMusic;
	public AudioClip dangerSound;
	
	public float dangerVolume = 1.0f;
	public float normalVolume = 1.0f;
	
	private bool playingDanger;
	private bool audioSourcesFound;
	
	/// <summary>
	/// Created in Start so the danger loop can overlap the main music.
	/// </summary>
	private AudioSource dangerSource;
	private AudioSource[] audioSources;
	
	void Start(){
		dangerSource = gameObject.AddComponent<AudioSource>();
		
		dangerSource.clip = dangerSound;
		dangerSource.volume = dangerVolume;
		dangerSource.loop = true;
		
		PlayClip(mainMusic, normalVolume);
	}
	
	void Update(){
		UpdateTimeScale();
		
		if(!playingDanger && WorldState.CurrentSubState == WorldState.SubState.OnTheWayToDestruction){
			// immediate play		
			dangerSource.volume = dangerVolume;
			dangerSource.Play();
			playingDanger = true;
		} else if (playingDanger && WorldState.CurrentSubState != WorldState.SubState.OnTheWayToDestruction){
			// immediate stop
			dangerSource.volume = 0;
			playingDanger = false;
		}
	}
	
	public void SwitchMusic(AudioClip clip){
		mainMusic = clip;
		PlayClip(mainMusic,normalVolume);
	}
	
	private void PlayClip(AudioClip clip, float volume){
		Audio.clip = clip;
		Audio.volume = volume;
		
		Audio.Play();
	}
	
	private void UpdateTimeScale(){
		if(!audioSourcesFound && WorldState.CurrentState == WorldState.State.Playing){
			// Look for audio sources
			audioSources = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
			audioSourcesFound = true;
		}
		
		if(audioSourcesFound){
			foreach(AudioSource source in audioSources) {
				if(source != null){	
					// Sources without a clip keep their current pitch.
					if(source.clip != null){
						source.pitch = TimeManager.Pitch;
					}
				}
			}
		}
	}
}
