/// <summary>
/// Lists the two bird kinds, seagull and crow.
/// </summary>
public enum FowlType
{
	Seagull,
	Crow
}
