// Stand-in for UnityEngine.Component and MonoBehaviour: lookups through the hierarchy, messages, coroutines.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        /// <summary>
        /// Unity's Component has no enabled; Behaviour, Renderer and Collider carry it.
        /// </summary>
        public bool enabled = true;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        // Active objects only, this one first.
        public T[] GetComponentsInChildren<T>() =>
            Engine.Tree(gameObject).Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            // Walks inactive parents too; Unity's GetComponentInParent by default skips inactive
            // objects.
            for (var t = transform; t; t = t.parent)
            {
                var component = t.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }

        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);
    }
}
