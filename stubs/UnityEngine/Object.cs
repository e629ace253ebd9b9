// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour).
// Not Unity: a plain in-memory version that lets the game's scripts run. Objects live in one scene list,
// lifecycle messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) are called by the player loop
// in Host, and a destroyed object compares equal to null, as in Unity.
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
        private string _name;

        public virtual string name
        {
            get { return _name ?? GetType().Name; }
            set { _name = value; }
        }

        public int GetInstanceID()
        {
            // Unity gives every live object a distinct instance ID. This stub uses the runtime's
            // identity hash, which two objects can share, so this ID and the GetHashCode built on
            // it can collide.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0f) Host.Schedule(Time.time + t, () => DestroyImmediate(obj));
            else Host.EndOfFrame(() => DestroyImmediate(obj));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            // Asset objects are torn down here like scene objects. Unity refuses to destroy an
            // asset through DestroyImmediate unless its extra allow flag is passed, and logs an
            // error instead.
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Cloner.Clone(original, null);
            Transform t = copy is GameObject go ? go.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool isAsset;
        internal bool isPlaceholder;
        private bool _active = true;

        /// <summary>
        /// Any string is accepted here. Unity throws when a tag is set that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            components.Add(new Transform { gameObjectRef = this });
            if (!asset) Host.Scene.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool before = activeInHierarchy;
            _active = value;
            bool after = activeInHierarchy;
            if (before != after) transform.NotifyActivation(after);
        }

        internal void SetActiveQuiet(bool value)
        {
            _active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform old = transform;
                if (type.IsInstanceOfType(old)) return old;
                var rt = (Transform)Activator.CreateInstance(type);
                rt.CopyFrom(old);
                components[0] = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObjectRef = this;
            components.Add(c);
            if (isPlaceholder) Placeholders.FillFields(c);
            if (!isAsset && c is MonoBehaviour mb) Host.Attach(mb);
            return c;
        }

        internal void AddCloned(Component c)
        {
            c.gameObjectRef = this;
            if (c is Transform t) components[0] = t; else components.Add(c);
        }

        internal void RemoveComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb) Host.Detach(mb, activeInHierarchy);
            c.destroyed = true;
            components.Remove(c);
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            // Unity's GetComponent never adds a component. On a placeholder object this stub
            // creates and returns a missing component of any concrete type. The exception is a
            // game script asked for while another game script is already present, which gives
            // null.
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !(IsScript(type) && components.Any(c => IsScript(c.GetType()))))
                return AddComponent(type);
            return null;
        }

        /// <summary>
        /// A game's script (not an engine component). A placeholder holds one: asked for another,
        /// it answers null, as a prefab with a different script would.
        /// </summary>
        private static bool IsScript(Type type)
        {
            return typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Object).Assembly;
        }

        /// <summary>The components of the type that the object holds; unlike GetComponent, never adds one.</summary>
        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, list);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.Scene.ToArray())
            {
                if (!go.activeInHierarchy || go.transform.parent != null) continue;
                if (go.name == name) return go;
                Transform t = go.transform.Find(name);
                if (t != null) return t.gameObject;
            }
            return Host.Scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            bool wasActive = activeInHierarchy;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb) Host.Detach(mb, wasActive);
                c.destroyed = true;
            }
            transform.SetParent(null);
            destroyed = true;
            Host.Scene.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }

        public Transform transform { get { return gameObjectRef.transform; } }

        public override string name
        {
            get { return gameObjectRef != null ? gameObjectRef.name : base.name; }
            set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return gameObjectRef.tag; }
            set { gameObjectRef.tag = value; }
        }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy) Host.EnabledChanged(mb, value);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Host.StopCoroutine(this, routine);
        }

        /// <summary>Stops the coroutines this script runs from its method of that name.</summary>
        public void StopCoroutine(string methodName)
        {
            Host.StopCoroutine(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutine(this, (Coroutine)null);
        }

        public void Invoke(string methodName, float time)
        {
            Host.Invoke(this, methodName, time);
        }

    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }

    /// <summary>Finds the lifecycle and message methods a script declares, public or not.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();

        public static MethodInfo Find(Type type, string name, Type argument = null)
        {
            if (cache.TryGetValue((type, name, argument), out MethodInfo m)) return m;
            Type[] parameters = argument == null ? Type.EmptyTypes : new[] { argument };
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (m != null) break;
            }
            cache[(type, name, argument)] = m;
            return m;
        }

        public static object Send(MonoBehaviour mb, string name, object argument = null)
        {
            MethodInfo m = Find(mb.GetType(), name, argument == null ? null : argument.GetType());
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
