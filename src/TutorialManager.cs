using UnityEngine;

// a level's tutorials; without one the intro goes straight on to the dog's spawn
public class TutorialManager : Script
{
	public Tutorial introTutorial;

	public static TutorialManager Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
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
