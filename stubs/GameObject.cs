// Stand-in for UnityEngine.GameObject: components, tag, layer and activation.
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly System.Collections.Generic.List<Component> components = new();
        internal bool isPrefab;

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        // Prefabs kept by the level are never active, and so get no messages.
        public bool activeInHierarchy =>
            activeSelf && !destroyed && (transform.parent ? transform.parent.gameObject.activeInHierarchy : !isPrefab);

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            if (!value)
            {
                Engine.Deactivate(this);
            }
            activeSelf = value;
            if (value)
            {
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)Engine.Add(this, typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// The options are ignored here, so a message that nothing receives passes silently. In
        /// Unity, RequireReceiver logs an error in that case.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(this, methodName, value);
    }
}
