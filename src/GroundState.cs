// what the dog stands on
public enum GroundState
{
	Floor,
	Slope
}
