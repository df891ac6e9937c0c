// Stand-in for UnityEngine.LayerMask: the layer names are the project's settings, filled in by the level.
namespace UnityEngine
{
    public struct LayerMask
    {
        public static string[] layerNames = { "Default" };

        public static int NameToLayer(string layerName) => System.Array.IndexOf(layerNames, layerName);
    }
}
