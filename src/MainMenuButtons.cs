/*
 * Fades the Text and Image elements under a menu panel up to full opacity and hides the panel when
 * any of its button events fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuButtons : MonoBehaviour
{
	public float fadeTime = 0.5f;

	private float alpha;
	private bool fading;

	public bool IsAvailable
	{
		// The buttons are usable only while the panel is active and the fade has finished.
		get { return gameObject.activeInHierarchy && !fading; }
	}

	public void SetAlpha(float alpha)
	{
		this.alpha = alpha;
		foreach (Text text in GetComponentsInChildren<Text>(true))
		{
			text.color = text.color.ReplaceA(alpha);
		}
		foreach (Image image in GetComponentsInChildren<Image>(true))
		{
			image.color = image.color.ReplaceA(alpha);
		}
	}

	public void FadeIn()
	{
		fading = true;
	}

	private void Update()
	{
		if (fading)
		{
			// Alpha grows by 1/fadeTime per second; with 0.5 that is 2 per second, so a fade from
			// 0 takes half a second.
			SetAlpha(Mathf.MoveTowards(alpha, 1f, Time.deltaTime / fadeTime));
			fading = alpha < 1f;
		}
	}

	public void PlayEvent()
	{
		Hide();
	}

	public void CreditsEvent()
	{
		Hide();
	}

	public void ChooseUserEvent()
	{
		Hide();
	}

	public void OptionsEvent()
	{
		Hide();
	}

	public void ExitEvent()
	{
		Hide();
	}

	private void Hide()
	{
		// Hiding also stops a running fade.
		fading = false;
		gameObject.SetActive(false);
	}
}
