/*
 * Drives the screen fade from the world state: in FadeIn it clears the fade material and then
 * moves on to Intro, and in FadeOut it covers the screen and then loads the menu or the next
 * level. The alpha is written to the Renderer's material colour every frame.
 */
using UnityEngine;

public class SceneFader : Script
{
	public enum Load
	{
		LoadingScreen,
		MainMenu
	}

	public enum TimeType
	{
		Game,
		Real
	}

	public Load load = Load.LoadingScreen;
	public TimeType time = TimeType.Game;
	public float fadeDuration = 1f;

	/// <summary>
	/// Starts fully covered so a scene opens behind the fade.
	/// </summary>
	private float alpha = 1f;
	private bool loading;

	private void Update()
	{
		// Real time uses unscaled delta, so the fade still runs when time is paused.
		float step = (time == TimeType.Real ? Time.unscaledDeltaTime : Time.deltaTime) / fadeDuration;
		if (WorldState.CurrentState == WorldState.State.FadeIn)
		{
			alpha = Mathf.MoveTowards(alpha, 0f, step);
			if (alpha <= 0f)
				WorldState.SetState(WorldState.State.Intro);
		}
		else if (WorldState.CurrentState == WorldState.State.FadeOut && !loading)
		{
			alpha = Mathf.MoveTowards(alpha, 1f, step);
			if (alpha >= 1f)
			{
				// The flag makes the load start once, and the FadeOut branch stops running
				// afterwards.
				loading = true;
				if (load == Load.MainMenu)
					SceneManager.Instance.LoadMenu();
				else
					SceneManager.Instance.LoadNextLevel();
			}
		}
		Renderer fade = GetComponent<Renderer>();
		if (fade != null)
			fade.material.color = fade.material.color.ReplaceA(alpha);
	}

	public void ForceFadeOut()
	{
		WorldState.SetState(WorldState.State.FadeOut);
	}
}
