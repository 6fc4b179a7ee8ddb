// Stand-in for the Unity engine, not the engine itself: objects, components and Instantiate, only as
// far as the game's scripts and the example use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        /// <summary>
        /// Unlike Unity, where Equals also treats a destroyed object as equal to null, this stub
        /// compares references only, so a destroyed object's Equals(null) is false while == null is
        /// true.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies the whole hierarchy under the new parent, keeping local values; references
        /// inside the copied hierarchy point at their copies.</summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var root = original as GameObject ?? ((Component) (Object) original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            CopyTree(root, parent, map, pairs);
            foreach (var (from, to) in pairs)
                CopyFields(from, to, map);
            return (T) map[original];
        }

        private static void CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(src.name, src.transform is RectTransform ? new[] {typeof(RectTransform)} : new Type[0]);
            copy.tag = src.tag;
            copy.activeSelf = src.activeSelf;
            map[src] = copy;
            map[src.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = src.transform.localPosition;
            copy.transform.localRotation = src.transform.localRotation;
            copy.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform rect)
                ((RectTransform) copy.transform).sizeDelta = rect.sizeDelta;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var cc = copy.Attach(c.GetType());
                map[c] = cc;
                pairs.Add((c, cc));
            }

            foreach (var child in src.transform.children.ToList())
                CopyTree(child.gameObject, copy.transform, map, pairs);
        }

        // Serialized fields are copied, as the engine does: public ones and those marked SerializeField.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.IsInitOnly) continue;
                    var value = f.GetValue(from);
                    // Only a field that directly holds an Object in the copied hierarchy is
                    // remapped; a list or other reference-type value is shared with the original,
                    // whereas Unity serializes it and gives the copy its own, with references
                    // inside remapped.
                    if (value is Object o && map.TryGetValue(o, out var copy)) value = copy;
                    f.SetValue(to, value);
                }
            }
        }

        /// <summary>
        /// Destruction happens at once here, while Unity defers it to the end of the frame; a
        /// Transform, or an Object that is neither GameObject nor Component, is left alone here,
        /// where Unity destroys a ScriptableObject and reports an error for a Transform.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                Engine.Forget(c);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = (Transform) Attach(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            Engine.objects.Add(this);
            foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            // Deactivating stops the coroutines of every script in this hierarchy.
            if (!value) Engine.StopCoroutines(this);
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (var required in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(required.type) == null)
                    AddComponent(required.type);
            return Attach(type);
        }

        internal Component Attach(Type type)
        {
            var c = (Component) Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public bool CompareTag(string value) => tag == value;

        /// <summary>Calls every method of that name on this object's scripts, private ones too.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(mb, methodName, value == null ? new object[0] : new[] {value});
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToList())
                child.gameObject.DestroyTree();
            transform.SetParent(null, false);
            Engine.StopCoroutines(this);
            Engine.objects.Remove(this);
            foreach (var c in components) Engine.Forget(c);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        /// <summary>Calls the method of that name that takes no parameters after the given time.</summary>
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }

    public class ScriptableObject : Object
    {
    }
}
