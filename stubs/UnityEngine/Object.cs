// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        private string _name;
        internal bool destroyed;

        [Newtonsoft.Json.JsonIgnore]
        public virtual string name { get => _name ?? GetType().Name; set => _name = value; }

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;
        private static bool IsNull(Object o) => o is null || o.destroyed;

        public static void Destroy(Object o) => Destroy(o, 0f);
        public static void Destroy(Object o, float t)
        {
            if (IsNull(o)) return;
            if (t > 0) { EngineLoop.Delay(t, () => Destroy(o)); return; }
            // Tears the object down at once: OnDisable and OnDestroy run now and the object
            // compares equal to null on the very next line, unlike Unity, which defers the
            // destruction to the end of the frame.
            if (o is GameObject go) go.DestroyTree();
            else if (o is Component c) c.DestroyComponent();
            else o.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToArray();
        }
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool _active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object's transform is a RectTransform here, unlike Unity, where a new
            // GameObject gets a plain Transform, so GetComponent<RectTransform>() never returns
            // null.
            components.Add(new RectTransform { gameObject = this });
            EngineLoop.Objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _active;
        public bool activeInHierarchy => !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value || destroyed) return;
            var before = Tree().Where(g => g.activeInHierarchy).ToList();
            _active = value;
            if (value) foreach (var g in Tree().Where(g => g.activeInHierarchy).ToList()) g.Activated();
            else foreach (var g in before) g.Deactivated();
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var g in child.gameObject.Tree()) yield return g;
        }

        private void Activated()
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Wake();
        }

        private void Deactivated()
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                if (b.enabled && b.awoken) b.Call("OnDisable");
                b.coroutines.Clear();
            }
        }

        internal void DestroyTree()
        {
            foreach (var g in Tree().Reverse().ToList())
            {
                if (g.activeInHierarchy) g.Deactivated();
                foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken)) b.Call("OnDestroy");
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
                EngineLoop.Objects.Remove(g);
            }
            transform.parent?.children.Remove(transform);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            // Unity builds components without calling a constructor that takes arguments: such a one gets defaults.
            var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(k => k.GetParameters().Length).First();
            var c = (Component)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        // The object itself always counts; below it, switched-off objects only with includeInactive (as a prefab that
        // Zenject injects under an inactive parent sees its children).
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Visible(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        private IEnumerable<GameObject> Visible(bool includeInactive)
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                if (includeInactive || child.gameObject._active)
                    foreach (var g in child.gameObject.Visible(includeInactive)) yield return g;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            var parts = name.Split('/', 2);
            if (parts.Length == 2) return EngineLoop.Objects.Where(g => g.name == parts[0] && g.activeInHierarchy)
                .Select(g => g.transform.Find(parts[1])?.gameObject).FirstOrDefault(g => g != null && g.activeInHierarchy);
            return EngineLoop.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public partial class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal virtual void DestroyComponent()
        {
            if (this is MonoBehaviour b && b.awoken)
            {
                if (b.enabled && gameObject.activeInHierarchy) b.Call("OnDisable");
                b.Call("OnDestroy");
            }
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy) b.Call(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled && gameObject.activeInHierarchy && !destroyed) Call("OnEnable");
        }

        internal bool Has(string method) => Find(GetType(), method) != null;

        internal void Call(string method, params object[] args)
        {
            var m = Find(GetType(), method);
            if (m == null) return;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string method)
        {
            lock (Methods)
            {
                if (Methods.TryGetValue((type, method), out var found)) return found;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1);
                return Methods[(type, method)] = found;
            }
        }

        /// <summary>
        /// Starts even on an inactive object, unlike Unity, which refuses with an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public void Invoke(string method, float time) => EngineLoop.Delay(time, () => { if (this) Call(method); });

        internal void StepCoroutines()
        {
            foreach (var c in coroutines.ToList())
                if (coroutines.Contains(c) && !c.Step()) coroutines.Remove(c);
        }
    }

    public class YieldInstruction { }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private float _waitUntil = -1f;
        private object _waitOn;
        internal bool done;

        internal Coroutine(IEnumerator routine) { _stack.Push(routine); }

        // Runs the routine up to its next yield; false once it has ended.
        internal bool Step()
        {
            if (Time.time < _waitUntil) return true;
            if (_waitOn is Coroutine c && !c.done || _waitOn is AsyncOperation op && !op.isDone) return true;
            _waitOn = null;
            while (_stack.Count > 0)
            {
                var top = _stack.Peek();
                if (!top.MoveNext()) { _stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: _waitUntil = Time.time + w.seconds; return true;
                    case IEnumerator nested: _stack.Push(nested); continue;
                    case Coroutine or AsyncOperation: _waitOn = top.Current; return true;
                    // WaitForEndOfFrame lands here along with null and any other value, so it
                    // resumes in the next frame's stepping, unlike Unity, which resumes it at the
                    // end of the current frame.
                    default: return true;
                }
            }
            done = true;
            return false;
        }
    }
}
