/*
 * Animates a mussel. The Opened and Closed presets play one fixed clip at start. None picks one of
 * five clips at random and crossfades to a new random clip after each interval.
 */
using UnityEngine;

public class MusselAnimation : Script {

	public enum Preset {None, Opened, Closed};
	public Preset preset;

	private string[] clipNames = new string[] {"Anim01", "Anim02", "Anim03", "OpenMussel", "ClosedMussel"};
	float nextAnimation; 
	public int maxAnimationTime = 8;
	public int minAnimationTime = 4;

	
	// Use this for initialization
	void Start () {
		// Integer Random.Range excludes the maximum, so the defaults give 4 to 7 whole seconds.
		nextAnimation = Time.time + Random.Range(minAnimationTime, maxAnimationTime);
		switch (preset) {
		case Preset.None:
			PlayRandomAnimation();
			break;
		case Preset.Closed:
			this.Animation.Play("ClosedMussel");
			break;
		case Preset.Opened:
			this.Animation.Play("OpenMussel");
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (preset != Preset.None)
			return;

		if (Time.time > nextAnimation) {
			PlayRandomAnimation();	
		}
	}

	private void PlayRandomAnimation () {
		// Any of the five clips may be picked, including the one already playing.
		string animClipToPlay = clipNames[Random.Range(0, clipNames.Length)];
		
		this.Animation.CrossFade(animClipToPlay);
		nextAnimation = Time.time + Random.Range(minAnimationTime, maxAnimationTime);
	}
}
