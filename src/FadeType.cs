/// <summary>
/// Names screen fades, sound fades in either direction, and movement.
/// </summary>
public enum FadeType
{
	FadeScreenIn,
	FadeScreenOut,
	FadeSoundIn,
	FadeSoundOut,
	Movement
}
