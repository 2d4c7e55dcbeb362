// what the player's input asks of the dog
public enum InputState
{
	Idle,
	FreeMovement,
	Interact
}
