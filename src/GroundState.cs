/// <summary>
/// Kinds of ground under an entity: flat floor or slope.
/// </summary>
public enum GroundState
{
	Floor,
	Slope
}
