/*
 * Draws a rotate button while the player holds an object and sets ButtonPushed to true when it is
 * clicked; other code reads and resets it through the property. The button rect comes from screen
 * percentages and is rebuilt when GUIScaleUtility reports a screen change. Update tracks mouse
 * hover.
 */
using UnityEngine;

public class RotateButton : Script{
	
	public Texture rotationTexture;
	
	
	private bool buttonPushed = false;
	private bool mouseOverButton = false;
	
	public bool ButtonPushed {
		get {
			return buttonPushed;
		}
		set {
			buttonPushed = value;
		}
	}
	
	public bool MouseOverButton {
		get {
			return mouseOverButton;
		}
		set {
			mouseOverButton = value;
		}
	}
	
	private Rect rotationRect;
	
	void Start(){
		rotationRect = GUIScaleUtility.GetRectFromPercentage(5.0f, 80.0f, 8.0f, 15.0f);	
		
		buttonPushed = false;
	}
	
	void Update(){
		// Hover is tested every frame, even while the button is not drawn.
		mouseOverButton = rotationRect.Contains(GUIScaleUtility.GetMousePosition());
	}
	
	void OnGUI(){	
		GUIScaleUtility.Update();
		if (GUIScaleUtility.ScreenChanged) {
			rotationRect = GUIScaleUtility.GetRectFromPercentage(5.0f, 80.0f, 8.0f, 15.0f);	
		}
		
		// The button exists only while an object is picked up, and nothing here clears
		// buttonPushed.
		if(PlayerStateUtility.IsPickedUp(PlayerState.CurrentInteractingState)){
			if (GUI.Button (rotationRect, new GUIContent(rotationTexture, "RotateButton"))) {				
					buttonPushed = true;
			}
		}	
	}
}
