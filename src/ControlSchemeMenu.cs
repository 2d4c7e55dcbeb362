/*
 * After FadeIn, shows the control-scheme texture full screen until any key goes down, then calls
 * Init and FadeIn on the WorldSelectMenu of the same object.
 */
using UnityEngine;

public class ControlSchemeMenu : MonoBehaviour
{
	public Texture2D controlScheme;

	private bool showMenu;

	public void FadeIn()
	{
		showMenu = true;
	}

	private void OnGUI()
	{
		if (!showMenu) return;

		GUIScaleUtility.Update();
		GUI.DrawTexture(GUIScaleUtility.GetRectFromPercentage(0f, 0f, 100f, 100f), controlScheme);
		if (Input.anyKeyDown)
		{
			showMenu = false;
			WorldSelectMenu worldSelection = GetComponent<WorldSelectMenu>();
			worldSelection.Init();
			worldSelection.FadeIn();
		}
	}
}
