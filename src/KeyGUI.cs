/*
 * Draws a vertical column of key slots, one per key counted at Start. Collected keys use the top
 * half of keyTexture and the rest use the bottom half. Slot rectangles are given in screen
 * percentages for the current aspect and rebuilt every OnGUI. When KeyCountChanged fires, the
 * newest collected slot is drawn separately, fading in and shrinking from spawnScale to normal
 * size over spawnTime.
 */
using UnityEngine;

public class KeyGUI : MonoBehaviour
{
	public Texture2D keyTexture;
	public Rect keyGraphicsRectangle16X10 = new Rect (6f, 6f, 5f, 5f);
	public Rect keyGraphicsRectangle4X3 = new Rect (6f, 6f, 5f, 5f);
	public float marginY = 1f;

	int keyCount;
	
	Rect emptyKeyRectangle = new Rect (0f, 0.5f, 1f, 0.5f);
	Rect fullKeyRectangle = new Rect (0f, 0f, 1f, 0.5f);
	
	Rect[] internalKeyRectangles;

	bool spawning;
	float spawnStart;
	public float spawnTime = 1.0f;
	public float spawnScale = 3.0f;

	void Start () {
		// The slot count is fixed here, so it relies on every key having registered in its Awake.
		keyCount = Key.KeysLeft;
		internalKeyRectangles = new Rect[keyCount];
		spawning = false;
		Key.KeyCountChanged += Key_KeyCountChanged;
		CalculateRectangles ();
	}

	void Key_KeyCountChanged (object sender, KeyPickupEventArgs e)
	{
		Spawn ();
	}
	
	Rect GetScaledRectangle(int i, float scale) {
		// Scale grows width and height from the slot's top-left corner. Any aspect other than 4x3
		// uses the 16x10 layout.
		switch(GUIScaleUtility.Aspect) {
		case SupportedAspect.A4x3: {
			Rect keyRectangle = keyGraphicsRectangle4X3;
			// Slot i is pushed down by i times (height + marginY).
			return GUIScaleUtility.GetRectFromPercentage (keyRectangle.x, keyRectangle.y + i * (keyRectangle.height + marginY), keyRectangle.width * scale, keyRectangle.height * scale);
		}
		default: {
			Rect keyRectangle = keyGraphicsRectangle16X10;
			return GUIScaleUtility.GetRectFromPercentage (keyRectangle.x, keyRectangle.y + i * (keyRectangle.height + marginY), keyRectangle.width * scale, keyRectangle.height * scale);
		}
		}
	}
	void CalculateRectangles () {
		for (int i = 0; i < internalKeyRectangles.Length; i++) {
			switch(GUIScaleUtility.Aspect) {
			case SupportedAspect.A16x10: {
					Rect keyRectangle = keyGraphicsRectangle16X10;
					internalKeyRectangles [i] = GUIScaleUtility.GetRectFromPercentage (keyRectangle.x, keyRectangle.y + i * (keyRectangle.height + marginY)
					, keyRectangle.width, keyRectangle.height);
					break;
				}
			case SupportedAspect.A4x3: {
					Rect keyRectangle = keyGraphicsRectangle4X3;
					internalKeyRectangles [i] = GUIScaleUtility.GetRectFromPercentage (keyRectangle.x, keyRectangle.y + i * (keyRectangle.height + marginY)
					, keyRectangle.width, keyRectangle.height);
					break;
				}
			}
		}
	}
	
	void OnGUI () {
		GUIScaleUtility.Update ();
		CalculateRectangles ();
		DrawKeys ();
		HandleSpawn ();
	}
	void DrawKeys () {
		// Equals the number of collected keys. With 3 keys and KeysLeft 1 it is 2: slot 0 is drawn
		// full, slot 1 as well unless it is animating, and slot 2 is drawn empty.
		int firstEmptyKey = keyCount - Key.KeysLeft;
		// While animating, the last collected slot is skipped here because HandleSpawn draws it.
		for (int i = 0, iEnd = firstEmptyKey - (spawning ? 1 : 0); i < iEnd; i++) {
			GUI.DrawTextureWithTexCoords (internalKeyRectangles [i], keyTexture, fullKeyRectangle);
		}
		for (int i = firstEmptyKey; i < keyCount; i++) {
			GUI.DrawTextureWithTexCoords (internalKeyRectangles [i], keyTexture, emptyKeyRectangle);
		}
	}
	void HandleSpawn () {
		if (!spawning) return;
		// Animation progress from 0 to 1 over spawnTime; it sets both alpha and scale.
		float t = Mathf.Clamp01 ((Time.time - spawnStart) / spawnTime);
		GUI.color = GUI.color.ReplaceA(t);
		GUI.DrawTextureWithTexCoords (GetScaledRectangle (keyCount - Key.KeysLeft - 1, Mathf.Lerp (spawnScale, 1f, t)), keyTexture, fullKeyRectangle);
		if (t >= 1f) {
			spawning = false;
		}
	}
	void Spawn () {
		// A second pickup during the animation does not restart it.
		if (spawning) return;
		spawnStart = Time.time;
		spawning = true;
	}
}
