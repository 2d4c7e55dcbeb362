// Stand-in for UnityEngine.Resolution (Unity's engine is absent): a screen mode.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }
}
