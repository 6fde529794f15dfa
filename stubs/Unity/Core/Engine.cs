// Stand-in of the Unity engine: the player loop (simulated frames), life-cycle messages, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal class SceneData
    {
        public string name;
        public bool loaded = true;
        public IEnumerable<GameObject> Roots { get { return Engine.roots.Where(r => r.sceneData == this && !r.destroyed); } }
    }

    internal static class Engine
    {
        /// <summary>
        /// Every simulated frame moves game time by a fixed 1/30 s, where Unity's deltaTime follows
        /// the real time between frames.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        public static readonly SceneData Persistent = new SceneData { name = "DontDestroyOnLoad" };
        public static readonly List<SceneData> scenes = new List<SceneData>();
        public static SceneData active;
        public static SceneData ActiveSceneData { get { return active ?? (active = NewScene("Untitled")); } }
        public static readonly List<GameObject> roots = new List<GameObject>();
        public static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        public static readonly List<Object> pendingDestroys = new List<Object>();
        public static readonly List<KeyValuePair<float, Object>> delayedDestroys = new List<KeyValuePair<float, Object>>();
        public static readonly List<Action> endOfFrame = new List<Action>();
        /// <summary>Work under way off the main thread (web requests); frames wait for it.</summary>
        public static readonly List<Task> inFlight = new List<Task>();
        /// <summary>What finished work hands back to the main thread; run at the start of the next frame.</summary>
        public static readonly System.Collections.Concurrent.ConcurrentQueue<Action> completions = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        public static readonly List<Invocation> invokes = new List<Invocation>();
        /// <summary>Per-frame updaters of other parts of the stand-in (tweens).</summary>
        public static readonly List<Action> frameUpdaters = new List<Action>();
        public static bool building;

        public class Invocation { public MonoBehaviour owner; public string method; public float at; }

        public static SceneData NewScene(string name)
        {
            var s = new SceneData { name = name };
            scenes.Add(s);
            return s;
        }

        /// <summary>Makes a built object a root of a scene.</summary>
        public static void Place(GameObject go, SceneData scene)
        {
            go.sceneData = scene;
            if (!roots.Contains(go)) roots.Add(go);
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in roots.ToList())
                if (root.sceneData != null && !root.destroyed)
                    foreach (GameObject go in Subtree(root)) yield return go;
        }
        public static IEnumerable<GameObject> AllLiveObjects() { return AllObjects().Where(g => g.activeInHierarchy); }

        public static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        // ---- life cycle ----

        static bool IsLive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        public static HashSet<MonoBehaviour> LiveSnapshot(GameObject go)
        {
            var set = new HashSet<MonoBehaviour>();
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components)
                    if (c is MonoBehaviour b && b.enabledCalled) set.Add(b);
            return set;
        }

        /// <summary>Sends Awake/OnEnable to what came alive under go and OnDisable to what stopped.</summary>
        public static void UpdateLife(GameObject go, HashSet<MonoBehaviour> before)
        {
            if (building) return;
            foreach (GameObject g in Subtree(go).ToList())
            {
                foreach (Component c in g.components.ToList())
                {
                    if (!(c is MonoBehaviour b)) continue;
                    bool nowLive = IsLive(b);
                    // Awake comes only with the first enable here, so a disabled script on an
                    // active object gets no Awake until it is enabled, unlike Unity, which awakes
                    // it anyway once its object is active.
                    if (nowLive && !b.enabledCalled && !before.Contains(b)) Enable(b);
                    else if (!nowLive && b.enabledCalled) Disable(b);
                }
            }
        }

        static void Enable(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
                if (!IsLive(b)) return;
            }
            b.enabledCalled = true;
            if (!live.Contains(b)) live.Add(b);
            Messages.Send(b, "OnEnable");
        }

        static void Disable(MonoBehaviour b)
        {
            b.enabledCalled = false;
            if (!b.gameObject.activeInHierarchy) Coroutines.StopAll(b);
            Messages.Send(b, "OnDisable");
        }

        public static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in Subtree(go).Reverse().ToList()) DestroyComponents(g);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                foreach (GameObject g in Subtree(go).ToList()) g.destroyed = true;
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform takes its whole object here, where Unity refuses it with
                // an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponents(GameObject g)
        {
            foreach (Component c in g.components.ToList()) DestroyComponent(c);
            g.transform.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (b.enabledCalled) { b.enabledCalled = false; Messages.Send(b, "OnDisable"); }
                Coroutines.StopAll(b);
                if (b.awoken) Messages.Send(b, "OnDestroy");
                live.Remove(b);
                invokes.RemoveAll(i => i.owner == (object)b);
            }
            c.destroyed = true;
        }

        // ---- the frame ----

        public static bool Busy { get { lock (inFlight) return inFlight.Count > 0 || !completions.IsEmpty; } }

        /// <summary>Tracks work under way; its result reaches the game through completions.</summary>
        public static void Track(Task task) { lock (inFlight) inFlight.Add(task); }

        /// <summary>
        /// Blocks the frame until tracked work ends or 60 s pass, checking every 50 ms, so answers
        /// reach the game at the start of the next frame; Unity's player loop does not stop to wait
        /// for requests.
        /// </summary>
        public static void WaitForRequests()
        {
            DateTime limit = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < limit)
            {
                Task[] tasks;
                lock (inFlight) { inFlight.RemoveAll(t => t.IsCompleted); tasks = inFlight.ToArray(); }
                if (tasks.Length == 0) return;
                Task.WaitAny(tasks, 50);
            }
        }

        public static void Frame()
        {
            // A command runs between frames: what it destroyed goes at the end of its frame, before any answer is handled.
            DestroyPending();
            WaitForRequests();
            while (completions.TryDequeue(out Action done)) Safe(done);
            Time.Advance(FrameTime);

            foreach (MonoBehaviour b in live.ToList())
            {
                if (b.started || !IsLive(b)) continue;
                b.started = true;
                Messages.Send(b, "Start");
            }
            foreach (MonoBehaviour b in live.ToList())
                if (b.started && IsLive(b)) Messages.Send(b, "Update");

            Coroutines.Step();

            foreach (Invocation inv in invokes.ToList())
            {
                if (inv.at > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed && inv.owner.isActiveAndEnabled) Messages.Send(inv.owner, inv.method);
            }

            foreach (Action update in frameUpdaters.ToList()) Safe(update);

            foreach (MonoBehaviour b in live.ToList())
                if (b.started && IsLive(b)) Messages.Send(b, "LateUpdate");

            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (var d in delayedDestroys.Where(d => d.Key <= Time.time).ToList())
            {
                delayedDestroys.Remove(d);
                pendingDestroys.Add(d.Value);
            }
            DestroyPending();
            while (endOfFrame.Count > 0)
            {
                var list = endOfFrame.ToList();
                endOfFrame.Clear();
                foreach (Action a in list) Safe(a);
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroys.Count > 0)
            {
                var list = pendingDestroys.ToList();
                pendingDestroys.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        public static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Finds and sends the engine's messages (Awake, Start, Update, OnMouseDown...) by name, whatever their access.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            cache[(type, name)] = found;
            return found;
        }

        public static bool Has(MonoBehaviour target, string name) { return Find(target.GetType(), name) != null; }

        public static void Send(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            if (result is IEnumerator routine && target.isActiveAndEnabled) target.StartCoroutine(routine);
        }
    }
}
