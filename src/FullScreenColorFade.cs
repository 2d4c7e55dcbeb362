/*
 * Draws a full-screen texture tinted with color, whose opacity Update moves toward a target at
 * 1/fadeTime per second; FadeIn heads for opaque, FadeOut for clear and then runs its callback
 * once.
 */
using System;
using UnityEngine;

public class FullScreenColorFade : MonoBehaviour
{
	public Texture texture;
	public Color color = new Color(0f, 0f, 0f, 1f);
	public float fadeTime = 0.5f;

	private float alpha;
	private float target;
	private Action done;

	public void FadeIn()
	{
		target = 1f;
		done = null;
	}

	public void FadeOut(Action callback)
	{
		target = 0f;
		done = callback;
	}

	private void Update()
	{
		alpha = Mathf.MoveTowards(alpha, target, Time.deltaTime / fadeTime);
		if (alpha == target && done != null)
		{
			// The callback is cleared before it runs, so a callback that starts a new fade is not
			// overwritten or run twice.
			Action callback = done;
			done = null;
			callback();
		}
	}

	private void OnGUI()
	{
		GUI.color = color.ReplaceA(alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
		// Restores full alpha so later GUI drawing is not faded.
		GUI.color = GUI.color.ReplaceA(1f);
	}
}
