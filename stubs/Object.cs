// Stand-in for UnityEngine.Object: a destroyed object compares equal to null and converts to false.
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, position, rotation);

        // Destroyed at the end of the frame.
        public static void Destroy(GameObject obj) => Engine.Destroy(obj);

        /// <summary>
        /// With T as GameObject this gives an empty array here, whereas Unity returns the active
        /// GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
    }
}
