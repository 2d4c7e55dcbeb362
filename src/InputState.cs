/// <summary>
/// Input modes: idle, free movement, or interacting.
/// </summary>
public enum InputState
{
	Idle,
	FreeMovement,
	Interact
}
