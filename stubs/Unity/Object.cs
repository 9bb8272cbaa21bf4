// Stand-in for Unity's Object, GameObject, Component, Behaviour and MonoBehaviour: a destroyed
// object compares equal to null, Destroy takes effect at the end of the frame, Instantiate
// deep-copies an object tree, AddComponent runs Awake at once, and MonoBehaviour's messages
// (Awake, Start, Update, FixedUpdate) are found by name and called by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get => objectName;
            set => objectName = value ?? string.Empty;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other == null ? destroyed : other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Takes effect at the end of the current (or next) frame.</summary>
        public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj);

        /// <summary>Scene loads destroy nothing here, so there is nothing to keep.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        /// <summary>Copies a GameObject (or a component's GameObject) with its children and components,
        /// as a new scene root named "Name(Clone)". Listeners on UI events are not copied.</summary>
        public static Object Instantiate(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = source.CloneTree(null);
            copy.name = source.name + "(Clone)";
            EngineLoop.roots.Add(copy.transform);
            if (original is GameObject)
                return copy;
            return copy.components[source.components.IndexOf((Component)original)];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset;   // loaded by Resources: never in the scene
        bool active = true;

        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        /// <summary>A RectTransform among the types makes the transform a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
            : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type))
                    AddComponent(type);
        }

        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            this.asset = asset;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!asset)
                EngineLoop.roots.Add(transform);
        }

        GameObject(GameObject source)
        {
            name = source.name;
            active = source.active;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (!value)
                EngineLoop.StopInactiveCoroutines();
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default(T);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
                mb.Send(MonoBehaviour.Awake);
            return c;
        }

        /// <summary>The first active scene object whose path (names from the root joined by '/') is
        /// the given name or path, or ends with "/" + it.</summary>
        public static GameObject Find(string name)
        {
            foreach (var (go, path, _) in EngineLoop.ActiveObjects())
                if (EngineLoop.PathMatches(path, name.TrimStart('/')))
                    return go;
            return null;
        }

        internal GameObject CloneTree(Transform parent)
        {
            var copy = new GameObject(this);
            foreach (Component c in components)
            {
                Component cc = c.CloneFor(copy);
                if (cc is Transform t)
                    copy.transform = t;
                copy.components.Add(cc);
            }
            if (parent != null)
                copy.transform.AttachTo(parent);
            foreach (Transform child in transform.children)
                child.gameObject.CloneTree(copy.transform);
            foreach (Component c in copy.components)
                if (c is MonoBehaviour mb)
                    mb.Send(MonoBehaviour.Awake);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>A copy for Instantiate; components that hold events or links override it.</summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal const int Awake = 0, Start = 1, Update = 2, FixedUpdate = 3;
        static readonly string[] messageNames = { "Awake", "Start", "Update", "FixedUpdate" };
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        internal bool started;

        /// <summary>Calls the Unity message if the script has it; an exception is logged.</summary>
        internal void Send(int message)
        {
            MethodInfo m = Messages(GetType())[message];
            if (m == null)
                return;
            try
            {
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static MethodInfo[] Messages(Type type)
        {
            lock (messages)
            {
                if (messages.TryGetValue(type, out MethodInfo[] found))
                    return found;
                found = new MethodInfo[messageNames.Length];
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                    for (int i = 0; i < found.Length; i++)
                        found[i] ??= t.GetMethod(messageNames[i],
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                            null, Type.EmptyTypes, null);
                return messages[type] = found;
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            var c = (MonoBehaviour)base.CloneFor(owner);
            c.started = false;
            return c;
        }

        /// <summary>Runs the routine up to its first yield now; EngineLoop resumes it on later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);

        /// <summary>Starts the method of that name; StopCoroutine(name) stops only those started this way.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        /// <summary>Stops that very enumerator if it runs here; a fresh enumerator stops nothing.</summary>
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(c => c.owner == this && c.routine == routine);

        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(c => c.owner == this && c.methodName == methodName);

        /// <summary>Nothing is ever scheduled with Invoke here, so there is nothing to cancel.</summary>
        public void CancelInvoke(string methodName) { }
    }
}
