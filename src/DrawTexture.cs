/*
 * Draws a texture in the rect set for the current aspect, 4:3 or 16:10, converting it through
 * GUIScaleUtility and recomputing it whenever the screen changes.
 */
using UnityEngine;

public class DrawTexture : MonoBehaviour
{
	public Texture2D texture;
	public Rect texture4x3;
	public Rect texture16x10;
	private Rect internalTextureRect;
	
	private void Start()
	{
		CalculateRects();
	}
	
	private void OnGUI()
	{
		GUIScaleUtility.Update();
		
		if(GUIScaleUtility.ScreenChanged)
		{
			CalculateRects();
		}
		
		GUI.DrawTexture(internalTextureRect, texture);
	}
	
	private void CalculateRects()
	{
		// Any other aspect keeps the previous rect.
		switch(GUIScaleUtility.Aspect)
		{
		case SupportedAspect.A4x3:
			internalTextureRect = GUIScaleUtility.GetRectFromCenterPercentage(texture4x3);
			break;
		case SupportedAspect.A16x10:
			internalTextureRect = GUIScaleUtility.GetRectFromCenterPercentage(texture16x10);
			break;
		}
	}
}
