// the kinds of birds that fly about a level
public enum FowlType
{
	Seagull,
	Crow
}
