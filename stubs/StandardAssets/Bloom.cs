// Stand-in for the Bloom image effect of Unity's Standard Assets: keeps its intensity, renders nothing.
public class Bloom : UnityEngine.MonoBehaviour
{
    public float bloomIntensity = 0.5f;
}
