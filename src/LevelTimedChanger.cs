/*
 * Resets world state, then over time seconds fades the front stargate's alpha out and moves the
 * point light's intensity. Once time elapses or any key is pressed, the camera's SceneFader is
 * asked to fade out.
 */
using UnityEngine;

public class LevelTimedChanger : Script {
	
	Material frontStargate;
	public float time = 10.0f;
	float changeAt;
	float startTime;
	Light pointLight;
	float lightIntensityStart;
	float lightIntensityEnd;
	
	void Awake() {
		frontStargate = GameObject.Find("stargate front").GetComponent<Renderer>().material;
		pointLight = GameObject.Find("Point light").GetComponent<Light>();
		lightIntensityStart = pointLight.intensity;
	}
	
	void Start() {
		WorldState.ResetAllStates();
		changeAt = Time.time + time;
		startTime = Time.time;
	}
	
	void Update() {
		// With time 10, 4 s in gives t 0.4 and alpha 0.6.
		float t = (Time.time - startTime) / time;
		if (t > 0 && t <= 1) {
			frontStargate.color = frontStargate.color.ReplaceA(Mathf.Lerp(1, 0, t));
		}
		pointLight.intensity = Mathf.Lerp(lightIntensityStart, lightIntensityEnd, t);
		if (Time.time >= changeAt || Input.anyKeyDown) {
			Camera.main.transform.FindChild("SceneFader").GetComponent<SceneFader>().ForceFadeOut();
		}
	}
}
