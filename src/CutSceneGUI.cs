/*
 * Shows a two-button Restart/Skip prompt over a cutscene and reports the chosen option once to a
 * callback supplied by the caller. GetCutSceneDecision stores the callback, fades in and enables
 * the buttons. OnGUI draws the buttons each frame; a click, or controller Interact on the
 * highlighted button, disables input and starts a fade-out. When the fade-out completes it goes
 * through Restart or Skip to Callback. Update moves the controller highlight, and Button reads it
 * to choose the pressed style.
 */
using UnityEngine;
using System;

public class CutSceneGUI : MonoBehaviour 
{
	public enum CutSceneDecision
	{
		Skip,
		Restart,
	}
	
	private enum ActivatedButton
	{
		None,
		Restart,
		Skip,
	}
	
	public GUIStyle buttonStyle = null;
	
	public Font pressedFont;
	
	public Rect skipRect4x3;
	public Rect restartRect4x3;
	private Rect internalSkipRect;
	private Rect internalRestartRect;
	
	public Rect skipRect16x10;
	public Rect restartRect16x10;
	
	private GUIStyle pressedStyle;
	private string skipText;
	private string restartText;
	
	private bool useable;
	
	private bool visible;
	
	private FullScreenColorFade fader;
	
	private Action<CutSceneDecision> cutSceneCallback;
	
	/// <summary>
	/// Controller highlight: Button treats the matching button as held down, and OnGUI resets it to
	/// None while the controller is off.
	/// </summary>
	private ActivatedButton activatedButton = ActivatedButton.None;
	private bool movingInMenu;
	
	private void Start()
	{
		visible = false;
		useable = false;
		// fader is looked up only here, so GetCutSceneDecision must not be called before Start has
		// run.
		fader = GetComponent<FullScreenColorFade>();
		skipText = LocalizationManager.GetStringResource("LoadSkip");
		restartText = LocalizationManager.GetStringResource("LoadRestart");
		pressedStyle = new GUIStyle(buttonStyle);
		pressedStyle.font = pressedFont;
		
		CalculateRects();
	}
	
	public void GetCutSceneDecision(Action<CutSceneDecision> callback)
	{
		cutSceneCallback = callback;
		fader.FadeIn();
		visible = true;
		useable = true;
	}
	
	private void Callback(CutSceneDecision decision)
	{
		visible = false;
		if(cutSceneCallback != null)
		{
			// The stored callback is cleared before it runs, so it fires at most once per request,
			// and a callback that calls GetCutSceneDecision again keeps its new callback.
			Action<CutSceneDecision> tempCallback = cutSceneCallback;
			cutSceneCallback = null;
			tempCallback(decision);
		}
	}
	
	private void OnGUI()
	{
		GUIScaleUtility.Update();
		
		// Recomputed every GUI pass so the buttons follow resolution and aspect changes.
		CalculateRects();
		
		if(Button(internalRestartRect, restartText, ActivatedButton.Restart))
		{
			// Clearing useable makes Button return false for the rest of the fade, so a second
			// click cannot start another fade-out.
			useable = false;
			fader.FadeOut(Restart);
		}
		
		if(Button(internalSkipRect, skipText, ActivatedButton.Skip))
		{
			useable = false;
			fader.FadeOut(Skip);
		}
		
		if(!ControllerHandler.Instance.ControllerEnabled)
		{
			GUI.SetNextControlName("");
			GUI.FocusControl("");
			activatedButton = ActivatedButton.None;
		}
	}
	
	private void Update()
	{
		UpdateController();
	}
	
	private void UpdateController()
	{
		// The 0.4 dead zone and the movingInMenu latch give one step per stick push: from None,
		// pushing past -0.4 selects Restart, and later frames change nothing until the stick
		// returns inside ±0.4.
		if(ControllerHandler.Instance.JoyVertical < -.4f)
		{
			if(!movingInMenu)
			{
				movingInMenu = true;
				
				switch(activatedButton)
				{
				case ActivatedButton.Skip:
					activatedButton = ActivatedButton.Restart;
					break;
				default:
					activatedButton = ActivatedButton.Restart;
					break;
				}
			}
		}
		else if(ControllerHandler.Instance.JoyVertical > .4f)
		{
			if(!movingInMenu)
			{
				movingInMenu = true;
				
				switch(activatedButton)
				{
				case ActivatedButton.Restart:
					activatedButton = ActivatedButton.Skip;
					break;
				case ActivatedButton.Skip:
					activatedButton = ActivatedButton.Skip;
					break;
				default:
					activatedButton = ActivatedButton.Restart;
					break;
				}
			}
		}
		else
		{
			movingInMenu = false;
		}
	}
	
	private void Restart()
	{
		Callback(CutSceneDecision.Restart);
	}
	
	private void Skip()
	{
		Callback(CutSceneDecision.Skip);
	}
	
	private bool Button(Rect rectangle, string text, ActivatedButton controllerButton)
	{
		bool mouseDown = (Input.GetMouseButton(0) && rectangle.Contains(GUIScaleUtility.GetMousePosition())) || activatedButton == controllerButton;
		
		if(visible && (GUI.Button(rectangle, text, mouseDown ? pressedStyle : buttonStyle) || (mouseDown && ControllerHandler.Instance.Interact)))
			return useable;
		else
			return false;
	}
	
	private void CalculateRects()
	{
		// Aspects other than these two leave the previous rectangles unchanged.
		switch(GUIScaleUtility.Aspect)
		{
		case SupportedAspect.A4x3:
			internalSkipRect = GUIScaleUtility.GetRectFromCenterPercentage(skipRect4x3);
			internalRestartRect = GUIScaleUtility.GetRectFromCenterPercentage(restartRect4x3);
			break;
		case SupportedAspect.A16x10:
			internalSkipRect = GUIScaleUtility.GetRectFromCenterPercentage(skipRect16x10);
			internalRestartRect = GUIScaleUtility.GetRectFromCenterPercentage(restartRect16x10);
			break;
		}
	}
}
