using UnityEngine;

public class TutorialManager : Script
{
	public Tutorial introTutorial;
	public Tutorial fastForwardTutorial;

	bool fastForwarded;

	public static TutorialManager Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void Update()
	{
		// the intro hint stays until the player presses, then the level goes on
		if (WorldState.CurrentState == WorldState.State.EarlyTutorial && introTutorial.isActive
			&& (ControllerHandler.GetInteract() || Input.GetButtonDown("Submit") || Input.GetMouseButtonDown(0)))
		{
			introTutorial.isActive = false;
			StartPreplay();
		}

		// the fast-forward hint shows while the level plays, until the player first fast-forwards
		if (fastForwardTutorial != null)
		{
			fastForwarded |= TimeManager.FastForward;
			fastForwardTutorial.isActive = !fastForwarded && WorldState.CurrentState == WorldState.State.Playing;
		}
	}

	public void StartIntroTutorial()
	{
		introTutorial.isActive = true;
	}

	public static void StartPreplay()
	{
		WorldState.SetState(WorldState.State.PrePlay);
	}
}
