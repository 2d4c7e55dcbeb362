// Stand-in for UnityEngine.Resources (Unity's engine is absent): the assets of the game's Resources folders, by path,
// as the host registers them (Engine.AddResource).
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return Engine.LoadResource(path) as T; }
    }
}
