// Stand-in for Unity's player loop: loading the scene, the messages of a frame, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        static readonly List<GameObject> doomed = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static bool loading;

        // Builds the scene the way a scene file loads: its objects get Awake once all of them exist.
        public static void Load(Action build)
        {
            objects.Clear();
            doomed.Clear();
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            AudioListener.heard.Clear();
            loading = true;
            build();
            loading = false;
            foreach (var root in objects.Where(g => !g.transform.parent).ToArray())
            {
                Activate(root);
            }
        }

        // Keeps the object as a template: it gets no messages, only its instances do.
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.isPrefab = true;
            return gameObject;
        }

        public static void Frame()
        {
            // What a click destroyed between frames is gone before this frame's messages and physics.
            Sweep();
            Time.Advance();
            if (Time.timeScale > 0)
            {
                // One FixedUpdate and one physics step run per frame here, each over the frame's
                // deltaTime. Unity instead runs as many fixed steps of fixedDeltaTime as the
                // elapsed time needs, from none to several.
                Broadcast("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            Broadcast("Update");
            Coroutines.Tick(false);
            Broadcast("LateUpdate");
            Coroutines.Tick(true);
            Input.EndFrame();
            Sweep();
        }

        static void Sweep()
        {
            // A destroyed object's scripts get OnDisable but never OnDestroy in this stub. Unity
            // sends OnDestroy to the scripts of a destroyed object that were once active.
            foreach (var gameObject in doomed.Where(g => !g.destroyed).ToArray())
            {
                Deactivate(gameObject);
                foreach (var g in Tree(gameObject).ToList())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
            }
            doomed.Clear();
        }

        // Start comes before a script's first FixedUpdate or Update.
        static void Broadcast(string message)
        {
            var scripts = objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
            foreach (var script in scripts.Where(s => s.enabled && s.gameObject.activeInHierarchy))
            {
                if (!script.started)
                {
                    script.started = true;
                    Call(script, "Start");
                }
                Call(script, message);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        // An exception in a message is logged and the frame goes on.
        static void Call(Component component, string name, object value = null)
        {
            var method = Method(component.GetType(), name);
            try
            {
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        internal static void Send(GameObject gameObject, string name, object value)
        {
            if (gameObject.activeInHierarchy)
            {
                foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    Call(script, name, value);
                }
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject gameObject) =>
            gameObject.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)).Prepend(gameObject);

        internal static void Activate(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy)
            {
                return;
            }
            // An Awake that deactivates an object keeps the rest of its scripts asleep.
            foreach (var g in Tree(gameObject).ToList())
            {
                foreach (var script in g.components.OfType<MonoBehaviour>().ToArray().TakeWhile(_ => g.activeInHierarchy))
                {
                    Wake(script);
                }
            }
        }

        static void Wake(MonoBehaviour script)
        {
            if (!script.awoken)
            {
                script.awoken = true;
                Call(script, "Awake");
            }
            if (script.enabled)
            {
                Call(script, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject gameObject)
        {
            if (loading || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var g in Tree(gameObject).Where(g => g.activeInHierarchy).ToList())
            {
                Coroutines.StopAll(g);
                foreach (var script in g.components.OfType<MonoBehaviour>().Where(s => s.enabled))
                {
                    Call(script, "OnDisable");
                }
            }
        }

        internal static void Destroy(GameObject gameObject) => doomed.Add(gameObject);

        internal static Component Add(GameObject gameObject, Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = gameObject;
            gameObject.components.Add(component);
            // As Unity's serializer leaves them: serialized arrays, strings and [Serializable] classes are never null.
            foreach (var field in Serialized(type).Where(f => f.GetValue(component) == null))
            {
                Type t = field.FieldType;
                if (t.IsArray)
                {
                    field.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t == typeof(string))
                {
                    field.SetValue(component, "");
                }
                else if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
                {
                    field.SetValue(component, Activator.CreateInstance(t));
                }
            }
            if (component is MonoBehaviour script && !loading && gameObject.activeInHierarchy)
            {
                Wake(script);
            }
            return component;
        }

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (var t = type; t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        yield return field;
                    }
                }
            }
        }

        // Clones the whole hierarchy; references to parts of the original point to the clone's parts.
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var root = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            var copy = Copy(root, null, map);
            foreach (var (from, to) in map.Where(p => p.Key is Component))
            {
                foreach (var field in Serialized(from.GetType()))
                {
                    // Only references to Unity objects are remapped here. Other arrays, lists
                    // (even of objects) and [Serializable] class instances are shared with the
                    // original, whereas a Unity clone gets its own copies of its serialized
                    // values.
                    field.SetValue(to, Map(field.GetValue(from), map));
                }
            }
            loading = wasLoading;
            copy.name = root.name + "(Clone)";
            copy.transform.localPosition = position ?? root.transform.position;
            copy.transform.localRotation = rotation ?? root.transform.rotation;
            Activate(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            map[original] = copy;
            foreach (var component in original.components)
            {
                map[component] = component is Transform ? copy.transform : Add(copy, component.GetType());
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var copy) ? copy : o;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copies = (Array)array.Clone();
                for (int i = 0; i < copies.Length; i++)
                {
                    copies.SetValue(Map(copies.GetValue(i), map), i);
                }
                return copies;
            }
            return value;
        }
    }
}
