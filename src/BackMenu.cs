/*
 * Draws a localized IMGUI back button while shown and runs the action given through BackAction
 * when it is clicked. FadeIn and FadeOut only switch visibility, and a click with no action set
 * does nothing.
 */
using System;
using UnityEngine;

public class BackMenu : MonoBehaviour
{
	public GUIStyle backStyle = new GUIStyle();
	public Rect backRectangle = new Rect(10f, 92f, 14f, 8f);
	public string localizationID = "MenuBack";

	private bool showMenu;
	private Action backAction;

	public Action BackAction
	{
		set { backAction = value; }
	}

	public void FadeIn()
	{
		showMenu = true;
	}

	public void FadeOut()
	{
		showMenu = false;
	}

	private void OnGUI()
	{
		if (!showMenu) return;

		GUIScaleUtility.Update();
		if (GUI.Button(GUIScaleUtility.GetRectFromCenterPercentage(backRectangle),
		               LocalizationManager.GetStringResource(localizationID), backStyle) && backAction != null)
		{
			backAction();
		}
	}
}
