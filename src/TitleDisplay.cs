/*
 * Draws the title texture as a GUI label inside a rect given in screen percentages. The rect is
 * rebuilt on every GUI pass so it follows resolution changes, and showTitle switches drawing off.
 */
using UnityEngine;

public class TitleDisplay : MonoBehaviour{
	
	// Controls
	public Texture2D title;
	
	// Aesthetics
	public GUIStyle style;	
		
	// Layout
	public bool showTitle = true;
	public Rect titleRect = new Rect (0f, 0f, 100f, 30f);
	private Rect internalTitleRect;
	
	void Awake(){
		internalTitleRect = GUIScaleUtility.GetRectFromPercentage(titleRect);
	}
	
	void OnGUI(){
		if(!showTitle){
			return;
		}
			
		GUIScaleUtility.Update();
		// Draws the required display
		DrawTitle();
	}
	
	private void DrawTitle(){
		internalTitleRect = GUIScaleUtility.GetRectFromPercentage(titleRect);
		GUI.Label(internalTitleRect, title, style);
	}
}
