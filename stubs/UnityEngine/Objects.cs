// Stands in for the Unity engine: its object model (objects, components, the hierarchy, copies of prefabs).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            var copy = original.Copy(copies);
            foreach (var component in copies.Values.OfType<Component>())
                for (var type = component.GetType(); type != null; type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var inCopy))
                            field.SetValue(component, inCopy);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy;
        }

        /// <summary>
        /// Takes GameObjects only; a component makes the cast throw, while Unity's Destroy removes
        /// just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroyed.Add((GameObject)obj);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool scene;
        public int layer;
        public string tag = "Untagged";

        /// <summary>
        /// Made while no scene builder runs, an object stays outside the scene and gets no
        /// messages, unlike Unity, where every new GameObject joins the active scene.
        /// </summary>
        public GameObject(string name) : this(name, Engine.Building) { }

        private GameObject(string name, bool scene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (this.scene = scene)
            {
                Engine.Objects.Add(this);
            }
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];
        private string path => transform.parent?.gameObject.path + "/" + name;

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && (o.name == name || o.path == name));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Wake(this);
        }

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name, true) { layer = layer, tag = tag, activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components.Skip(1))
            {
                var clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Copy(copies).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        /// <summary>
        /// Shallow: list and array fields end up shared with the original, unlike Unity's
        /// Instantiate, which copies serialized lists.
        /// </summary>
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public void StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName);
        public void StopCoroutine(string methodName) => Engine.Routines.RemoveAll(r => r.Owner == this && r.Name == methodName);
    }

    // rotation is the object's own: in this game only roots turn.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        private Transform _parent;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new(1, 1, 1);

        public Transform parent
        {
            get => _parent;
            // Reparenting keeps localPosition, so the world position can move; Unity's parent
            // setter keeps the world position instead.
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Only the parent's position and rotation count; parent scale is ignored, unlike
            // Unity.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Transform Find(string name)
        {
            var found = this;
            foreach (var part in name.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.gameObject.name == part);
            }
            return found;
        }
    }
}
