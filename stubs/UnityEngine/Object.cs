// Stand-in for UnityEngine's object model: Object (with Unity's fake null), GameObject, Component,
// Transform, MonoBehaviour, ScriptableObject and Resources, written from this plug-in's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        private bool destroyed;

        public Object() { live.Add(this); }

        public virtual string name { get; set; }

        /// <summary>
        /// Hash codes can repeat among live objects, unlike Unity's instance IDs, which are unique.
        /// </summary>
        public int GetInstanceID() => RuntimeHelpers.GetHashCode(this);

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => obj != null;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// Destruction happens at once here. Unity defers it to the end of the frame, so the object
        /// would still answer true until then.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
            live.Remove(this);
        }

        /// <summary>The stand-in has one scene that is never unloaded, so there is nothing to keep.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            live.OfType<T>().Where(o => (o as Component)?.gameObject.activeInHierarchy ?? (o as GameObject)?.activeInHierarchy ?? true).ToArray();

        /// <summary>
        /// Copies a GameObject's hierarchy. Fields holding plain classes or arrays are copied; references
        /// to UnityEngine objects inside the copied hierarchy point at the copy, others stay.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject or a Component can be copied here. Unity also clones other
            // objects, such as a ScriptableObject.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyHierarchy(source, null, copies);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in copies.ToArray())
                if (pair.Key is Component from && from is not Transform) CopyFields(from, pair.Value, from.GetType(), copies);
            foreach (MonoBehaviour behaviour in copy.GetComponentsInChildren<MonoBehaviour>())
                if (behaviour.isActiveAndEnabled) MonoBehaviour.Activate(behaviour);
            return (T)copies[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Skip(1))
            {
                Component made = copy.Attach(component.GetType());
                if (made is MonoBehaviour behaviour) behaviour.enabledSelf = ((MonoBehaviour)component).enabledSelf;
                copies[component] = made;
            }
            foreach (Transform child in source.transform.children) CopyHierarchy(child.gameObject, copy.transform, copies);
            return copy;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> copies)
        {
            // Every instance field is copied here, private and non-serialized ones included.
            // Unity's Instantiate copies serialized fields only.
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(to, CopyValue(field.GetValue(from), copies));
        }

        private static object CopyValue(object value, Dictionary<object, object> copies)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
            if (copies.TryGetValue(value, out object copied)) return copied;
            if (value is Object) return value;
            if (value is Array array)
            {
                Array arrayCopy = (Array)array.Clone();
                copies[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), copies), i);
                return arrayCopy;
            }
            object copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
            copies[value] = copy;
            CopyFields(value, copy, value.GetType(), copies);
            return copy;
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.live.OfType<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(typeof(Transform));
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = Attach(type);
            if (component is MonoBehaviour behaviour && behaviour.isActiveAndEnabled) MonoBehaviour.Activate(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return;
            found.AddRange(gameObject.components.OfType<T>());
            foreach (Transform child in gameObject.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public void SetActive(bool value)
        {
            MonoBehaviour[] behaviours = GetComponentsInChildren<MonoBehaviour>(true);
            bool[] before = behaviours.Select(b => b.isActiveAndEnabled).ToArray();
            activeSelf = value;
            for (int i = 0; i < behaviours.Length; i++)
                if (behaviours[i].isActiveAndEnabled != before[i])
                {
                    if (before[i]) MonoBehaviour.Call(behaviours[i], "OnDisable");
                    else MonoBehaviour.Activate(behaviours[i]);
                }
        }

        internal override void DestroyNow()
        {
            transform.SetParent(null);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component component in components.ToArray().Reverse()) component.DestroyNow();
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        internal override void DestroyNow()
        {
            gameObject.components.Remove(this);
            base.DestroyNow();
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;

        public Vector3 position
        {
            // Parent scale and rotation are ignored, and positions only add. Unity's world
            // position applies both.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Keeps the world position, as Unity does by default.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool enabledSelf = true, awake, started;

        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (!gameObject.activeInHierarchy) return;
                if (value) Activate(this); else Call(this, "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabledSelf && gameObject.activeInHierarchy;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            if (coroutine.Step()) Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void Activate(MonoBehaviour behaviour)
        {
            if (!behaviour.awake)
            {
                behaviour.awake = true;
                Call(behaviour, "Awake");
            }
            Call(behaviour, "OnEnable");
        }

        /// <summary>Unity finds its messages by name, private ones too, and logs what they throw.</summary>
        internal static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = null;
            for (Type t = behaviour.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
            try { method?.Invoke(behaviour, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal override void DestroyNow()
        {
            if (isActiveAndEnabled) Call(this, "OnDisable");
            if (awake) Call(this, "OnDestroy");
            base.DestroyNow();
        }
    }

    public sealed class Coroutine
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Runs to the next yield; false once the routine ends or its owner is gone.</summary>
        internal bool Step()
        {
            if (owner == null || !owner.gameObject.activeInHierarchy) return false;
            try { return routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); return false; }
        }
    }
}
