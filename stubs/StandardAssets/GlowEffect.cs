// Stand-in for the Glow image effect of Unity's Standard Assets: keeps its intensity, renders nothing.
public class GlowEffect : UnityEngine.MonoBehaviour
{
    public float glowIntensity = 1.5f;
}
