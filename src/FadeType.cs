// what a cutscene's scene part does on the way to the next part
public enum FadeType
{
	FadeScreenIn,
	FadeScreenOut,
	FadeSoundIn,
	FadeSoundOut,
	Movement
}
