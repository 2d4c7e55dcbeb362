/*
 * Keeps the main camera's orthographic size and a child BackgroundScale in step. Changes made
 * through SetValue rescale the background, unless the main camera lacks this component, in which
 * case the size is set directly without rescaling.
 */
using UnityEngine;

public class OrtographicSize : Script {	
	private static OrtographicSize instance = null;
	
	private BackgroundScale backgroundScale = null;

	public float Value {
		set {
			// Skipping unchanged values avoids a redundant PerformScale call.
			if(Camera.orthographicSize != value){
				UpdateValue(value);
			}
		}
		get {
			return Camera.orthographicSize;
		}
	}
	
	void Start(){
		backgroundScale = GetComponentInChildren<BackgroundScale>();
	}
	
	private void UpdateValue(float value){
		Camera.orthographicSize = value;
		
		// Depends on Start having already found a BackgroundScale among the children.
		backgroundScale.PerformScale();
	}
	
	// singleton approach
	private static OrtographicSize GetInstance(){
		// Only a found component is cached; while none exists, each call searches the main camera
		// again.
		if (instance == null){
			instance = Camera.main.GetComponent<OrtographicSize>();
		}
		return instance;
	}
	
	public static void SetValue(float value){
		OrtographicSize ortographicSize = GetInstance();
		if (ortographicSize != null) ortographicSize.Value = value; else UnityEngine.Camera.main.orthographicSize = value;
	}
	
	public static float GetValue(){
		OrtographicSize ortographicSize = GetInstance();
		return ortographicSize != null ? ortographicSize.Value : UnityEngine.Camera.main.orthographicSize;
	}

}
