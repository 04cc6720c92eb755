// Stands in for the Unity engine: objects, components, the transform hierarchy and the frame loop,
// with only the members that the scripts in src/ call and the few that a host needs to drive them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<GameObject> destroyed = new List<GameObject>();

        public string name { get; set; }

        /// <summary>
        /// Clones the object with its components and children; fields are copied, and references
        /// into the cloned hierarchy point at the clone's own parts.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Keeps the original's name and leaves Awake to the next RunFrame, unlike Unity, which
            // adds (Clone) to the name and calls Awake at once on an active clone.
            GameObject clone = Clone((GameObject)(Object)original, map);
            foreach (var pair in map.Where(p => p.Key is Component))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        // Private fields are copied too, unlike Unity, which copies only
                        // serialized fields.
                        if (!f.IsDefined(typeof(NonSerializedAttribute)))
                            f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object mine) ? mine : value);
                    }
                }
            }
            return (T)(Object)clone;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, original.transform.GetType()) { activeSelf = original.activeSelf };
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component c in original.components.Skip(1))
                map[c] = clone.AddComponent(c.GetType());
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, map).transform.SetParent(clone.transform);
            return clone;
        }

        /// <summary>Deferred to the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here, and a component throws InvalidCastException,
            // unlike Unity, which removes just that component.
            destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
            all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only sets the flag, unlike Unity, which also calls OnEnable or OnDisable at once.
            activeSelf = value;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            // Ignores whether objects are active, unlike Unity, which by default returns a
            // component only from an active object.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            return Attach((Component)Activator.CreateInstance(type));
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                MonoBehaviour.all.Add(behaviour);
            return component;
        }

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Transform parentTransform;
        Vector3 localPosition;
        Vector3 direction = new Vector3(0, 0, 1);

        public Transform parent => parentTransform;

        public Vector3 position
        {
            // Adds the parent's position with no rotation or scale, unlike Unity.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 forward
        {
            get => direction;
            set => direction = value.magnitude > 0 ? value.normalized : direction;
        }

        /// <summary>Keeps the world position and becomes the new parent's last child.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index) => children[index];

        public void SetAsFirstSibling()
        {
            // On an object with no parent this throws, unlike Unity.
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect(sizeDelta.x, sizeDelta.y);
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
        [NonSerialized] bool awoken, started;

        /// <summary>
        /// Runs one frame as Unity does, on active objects in the order their components were
        /// added: Awake, Start once before the first Update, Update, then the deferred destroys.
        /// </summary>
        public static void RunFrame()
        {
            for (int i = 0; i < all.Count; i++)
                all[i].Wake();
            for (int i = 0; i < all.Count; i++)
            {
                MonoBehaviour b = all[i];
                if (b.gameObject.activeInHierarchy && !b.started)
                {
                    b.Wake();
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (MonoBehaviour b in all.ToArray())
                if (b.gameObject.activeInHierarchy && b.started)
                    b.Call("Update");
            foreach (GameObject g in destroyed)
                Remove(g);
            destroyed.Clear();
            Input.EndFrame();
        }

        /// <summary>Empties the scene, so that a host can build a new one.</summary>
        public static void ClearScene()
        {
            foreach (GameObject g in GameObject.all.ToArray())
                Remove(g);
        }

        static void Remove(GameObject g)
        {
            g.transform.SetParent(null);
            foreach (Transform child in g.transform.children.ToArray())
                Remove(child.gameObject);
            GameObject.all.Remove(g);
            all.RemoveAll(b => b.gameObject == g);
        }

        void Wake()
        {
            if (gameObject.activeInHierarchy && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
        }

        void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }
}
