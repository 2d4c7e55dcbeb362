/// <summary>
/// The two aspect classes GUI layout chooses between: 4:3 and 16:10.
/// </summary>
public enum SupportedAspect
{
	A4x3,
	A16x10
}
