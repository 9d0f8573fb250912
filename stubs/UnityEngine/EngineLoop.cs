// Stand-in for Unity's player loop and scene loading: the host registers scene builders and calls Frame for each frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private static readonly List<(float at, Action action)> Delayed = new List<(float, Action)>();
        private static readonly HashSet<(Collider2D, Collider2D)> Contacts = new HashSet<(Collider2D, Collider2D)>();
        private static readonly List<AsyncOperation> Loading = new List<AsyncOperation>();
        private static string _pendingScene;

        public static bool QuitRequested { get; set; }
        public static string ActiveScene { get; private set; }
        public static IReadOnlyList<GameObject> AllObjects => Objects;

        public static void RegisterScene(string name, Action builder) => Scenes[name] = builder;

        // Applied at the start of the next frame, as Unity does.
        public static AsyncOperation LoadScene(string name)
        {
            if (!Scenes.ContainsKey(name)) throw new ArgumentException("No scene builder registered for " + name);
            _pendingScene = name;
            var op = new AsyncOperation();
            Loading.Add(op);
            return op;
        }

        internal static void Delay(float seconds, Action action) => Delayed.Add((Time.time + seconds, action));

        public static void Reset()
        {
            foreach (var g in Objects.Where(g => g.transform.parent == null).ToList()) Object.Destroy(g);
            Objects.Clear();
            Delayed.Clear();
            Contacts.Clear();
            Loading.Clear();
            _pendingScene = null;
            ActiveScene = null;
            QuitRequested = false;
            Time.time = 0;
            Time.frameCount = 0;
            Input.EndFrame();
            Input.MouseButtons.Clear();
            Resources.Clear();
        }

        public static void Frame(float dt)
        {
            if (_pendingScene != null) ApplyLoad();
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            var live = Live().ToList();
            foreach (var b in live.Where(b => !b.started && Running(b))) { b.started = true; b.Call("Start"); }
            foreach (var b in live.Where(b => b.started && Running(b))) b.Call("Update");
            foreach (var d in Delayed.Where(d => d.at <= Time.time).ToList()) { Delayed.Remove(d); d.action(); }
            // Coroutines of a disabled behaviour are not stepped here, so they pause, unlike
            // Unity, where disabling a script leaves its coroutines running.
            foreach (var b in live.Where(Running)) b.StepCoroutines();
            foreach (var b in live.Where(b => b.started && Running(b))) b.Call("LateUpdate");
            Collisions();
            Input.EndFrame();
        }

        private static IEnumerable<MonoBehaviour> Live() => Objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        private static bool Running(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        private static void ApplyLoad()
        {
            var name = _pendingScene;
            _pendingScene = null;
            foreach (var g in Objects.Where(g => g.transform.parent == null).ToList()) Object.Destroy(g);
            Contacts.Clear();
            ActiveScene = name;
            Scenes[name]();
            foreach (var op in Loading) op.Complete();
            Loading.Clear();
        }

        // Sends OnCollisionEnter2D/Exit2D to both objects when two active colliders start or stop overlapping.
        private static void Collisions()
        {
            // Any two overlapping colliders on different objects count, with no Rigidbody2D needed
            // and no OnCollisionStay2D sent, unlike Unity, which needs a Rigidbody2D on one side
            // and sends Stay on each frame of contact.
            var colliders = Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Count; i++)
                for (var j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j])) now.Add((colliders[i], colliders[j]));
            foreach (var pair in Contacts.Where(p => !now.Contains(p)).ToList()) Send("OnCollisionExit2D", pair);
            foreach (var pair in now.Where(p => !Contacts.Contains(p))) Send("OnCollisionEnter2D", pair);
            Contacts.Clear();
            Contacts.UnionWith(now);
        }

        private static void Send(string message, (Collider2D a, Collider2D b) pair)
        {
            foreach (var m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (!m.destroyed) m.Call(message, new Collision2D(pair.b));
            foreach (var m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (!m.destroyed) m.Call(message, new Collision2D(pair.a));
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// Progress jumps straight from 0 to 1 and allowSceneActivation is never read, unlike
        /// Unity, where progress climbs and activation waits while that flag is false.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        internal void Complete() => isDone = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineLoop.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = EngineLoop.ActiveScene };
    }
}
