/*
 * Each frame sizes this object to cover the orthographic view, multiplied by scale. Example: ortho
 * size 5, scale 1.1 at 16:10 gives height 11 and width 17.6.
 */
using UnityEngine;

public class VignettingScale : Script {
	
	public float scale = 1.1f;
	
	void Update() {
		PerformScale();
	}
	
	private void PerformScale(){
		float sizeRatio = (float)(Screen.width) / (float) (Screen.height);
	    float orthoSize = OrtographicSize.GetValue();
	
		float height = (orthoSize * 2.0f) * scale;
		float width = height * sizeRatio;
		
		transform.localScale = new Vector3(width, height,1f);
	}
}
