// the screen aspects the IMGUI layouts are made for
public enum SupportedAspect
{
	A4x3,
	A16x10
}
