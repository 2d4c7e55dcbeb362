/*
 * Shows a full-screen controller-layout picture over a vignette, fades it in and out, and then
 * hands control back to whichever menu opened it. FadeIn starts a fade from 0. A Back press
 * (controller, Escape, the on-screen button, or Pause on an Apple TV remote) goes through GoBack,
 * which starts a fade from 1 and marks back as pending. Each OnGUI pass advances the fade, redraws
 * at the current alpha, and once a pending fade-out has finished, hides this menu and returns to
 * the IngameMenu on the same object or, without one, to optionsMenu.
 */
using System;
using UnityEngine;

public class IngameControllerMenu : MonoBehaviour{
	
	// Textures
	public Texture2D controllerTexture;
	public Texture2D vignettingTexture;
	public GUIStyle backStyle;
	
	// Menu info 
	public Rect backRectangle4x3;
	public Rect backRectangle16x10;
	public Rect controllerTexture4x3;
	public Rect controllerTexture16x10;
	public Rect vignettingTexture4x3;
	public Rect vignettingTexture16x10;
	
	/// <summary>
	/// Length of one fade in seconds of real time, so fades still run while the game is paused.
	/// </summary>
	public float fadeTime = 1.35f; 
	
	private Rect internalBackRectangle;
	private Rect internalControllerTextureRect;
	private Rect internalVignettingTextureRect;
		
	ControllerHandler controllerHandler;
	IngameMenu ingameMenu;
	// where there is no in-game menu beside it (the main menu's options), Back returns to the options
	public OptionsMenu optionsMenu;
	
	public bool ShowMenu {
		get {
			return showMenu;
		}
	}

	/// <summary>
	/// Drawing and input handling happen only while this is true; it is set by FadeIn and cleared
	/// by HandleStateChange or Update.
	/// </summary>
	private bool showMenu = false;
	private bool fading = false;
	/// <summary>
	/// True from FadeOut until that fade completes; GoBack and the back button ignore presses
	/// during this window.
	/// </summary>
	private bool isFadeOut = false; 
	
	private float alpha;
	private float fadeStart;
	private float fadeOrigin;
	
	/// <summary>
	/// Pending request to leave this menu, consumed by HandleStateChange once the fade-out ends.
	/// </summary>
	private bool back = false;
	
	void Start () {
		controllerHandler = ControllerHandler.Instance;
		ingameMenu = GetComponent<IngameMenu>();		
	}
	
	void Update () {
		// Inside a game, un-pausing hides the menu at once with no fade and skips the Back check
		// below.
		if(ingameMenu != null && TimeManager.CurrentState != TimeManager.State.Paused){
			showMenu = false;
			return;
		}
		if (controllerHandler.Back || (Input.GetKeyDown(KeyCode.Escape)) || 
				(controllerHandler.ActiveDeviceIsAppleTVRemote() && controllerHandler.Pause)) {
			GoBack();
		}
	}
	
	void OnGUI(){
		if(showMenu){
			HandleFade();
			
			CalculateRects();
				
			// GUI.color is set from alpha before anything is drawn, so both textures and the back
			// button follow the fade.
			GUI.color = GUI.color.ReplaceA (alpha);
			// Draw vignetting texture
			GUI.DrawTexture(internalVignettingTextureRect, vignettingTexture);
			// Draw controller texture
			GUI.DrawTexture(internalControllerTextureRect, controllerTexture);
			
			// Runs after drawing so the final, fully faded frame is still painted before the menu
			// hides.
			HandleStateChange();
			
			// If on SmartTV, do not display back button
			if (!GlobalVariables.isAndroidTV) {
				BackButton();
			}
		}
	}
	
	private void CalculateRects(){
		// Calculates the current menu rects
		GUIScaleUtility.Update();
		// Rects are recomputed every pass to follow resolution changes; for an aspect other than
		// these two, the rects keep their previous values.
		switch(GUIScaleUtility.Aspect){
		case SupportedAspect.A4x3:
			internalBackRectangle = GUIScaleUtility.GetRectFromCenterPercentage(backRectangle4x3);
			internalControllerTextureRect = GUIScaleUtility.GetRectFromCenterPercentage(controllerTexture4x3);
			internalVignettingTextureRect =	GUIScaleUtility.GetRectFromCenterPercentage(vignettingTexture4x3);
			break;
		case SupportedAspect.A16x10:
			internalBackRectangle = GUIScaleUtility.GetRectFromCenterPercentage(backRectangle16x10);
			internalControllerTextureRect = GUIScaleUtility.GetRectFromCenterPercentage(controllerTexture16x10);
			internalVignettingTextureRect =	GUIScaleUtility.GetRectFromCenterPercentage(vignettingTexture16x10);
			break;
		}
	}
	
	private void BackButton(){
		GUI.SetNextControlName("BackCrtl");
		// While the mouse is held down inside the button and no fade is running, the button draws
		// 10% larger as press feedback.
		bool useScale = Input.GetMouseButton(0) && internalBackRectangle.Contains(GUIScaleUtility.GetMousePosition());
		Rect buttonRect = !fading && useScale ?  Scale(internalBackRectangle, 1.1f) : internalBackRectangle;
		if (GUI.Button(buttonRect, string.Empty, backStyle)) {				
			if (!isFadeOut && showMenu) {
				GoBack ();
			}
		}
	}

	private void GoBack() {
		if (!isFadeOut && showMenu) {
			back = true;
			FadeOut ();
		}
	}
	
	private void HandleStateChange(){
		// Nothing changes until a requested fade-out has fully finished.
		if (fading || !back) {
			return;
		}
		showMenu = false;
		
		if (back) {
			back = false;
			// The in-game menu is reshown by its flag; otherwise optionsMenu must be assigned,
			// because it is called directly.
			if (ingameMenu != null) ingameMenu.MenuShown = true; else optionsMenu.FadeIn();
		}
	}
	
	/// <summary>
	/// Grows the rect about its centre. Example: width 100 at scale 1.1 gives wDelta 5, so xMin
	/// moves left by 5 and the width becomes 110.
	/// </summary>
	private Rect Scale(Rect rect, float scale)
	{
		float wDelta = (rect.width * scale - rect.width) * 0.5f;
		float hDelta = (rect.height * scale - rect.height) * 0.5f;
		
		return new Rect(rect.xMin - wDelta, rect.yMin - hDelta, rect.width * scale, rect.height * scale);
	}
	
	public void FadeIn(){
		showMenu = true;
		Fade(0f);
		GUI.FocusControl(string.Empty);
		// Hides the in-game menu while this one is up; HandleStateChange sets it back to true.
		if (ingameMenu != null) ingameMenu.MenuShown = false;
	}
	
	public void FadeOut(){
		Fade(1f);
		isFadeOut = true;
	}
	
	/// <summary>
	/// Origin 0 fades in and origin 1 fades out, because HandleFade uses the distance from the
	/// origin as alpha.
	/// </summary>
	private void Fade(float origin){
		fading = true;
		fadeStart = Time.realtimeSinceStartup;
		fadeOrigin = origin;
	}
	
	private void HandleFade()
	{
		if(!fading){
			return;
		}
		
		// Example: with fadeTime 1.35, at 0.675 s into a fade-out time is 0.5, so alpha = |1 -
		// 0.5| = 0.5.
		float time = Mathf.Clamp01((Time.realtimeSinceStartup - fadeStart) / fadeTime);
		alpha = Mathf.Abs(fadeOrigin-time); // delta
		
		// Out of bounds - Fade has completed...
		if (time >= 1)
		{
			// The last alpha is kept: it ends at 1 after a fade-in and at 0 after a fade-out.
			fading = false;
			isFadeOut = false;
			return;
		}
	}
}
