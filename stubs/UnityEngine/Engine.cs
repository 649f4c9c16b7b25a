// Stand-in for the Unity player's own loop (not Unity API): scenes registered by build index, the
// messages Awake, OnEnable, Start, Update and OnDestroy found by name, coroutines, deferred destruction
// and scene loads, and a main-thread SynchronizationContext whose callbacks run during the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Runs scenes frame by frame with a fixed time step. Each Frame applies a load that
    /// RequestLoad queued, polls input, runs main-thread callbacks, sends Start to new behaviours
    /// and Update to started ones, steps the coroutines that are due and finishes queued destroys.
    /// Unlike the Unity player, it sends no OnDisable, FixedUpdate or LateUpdate, and Time.time is
    /// frameCount times deltaTime rather than real time.
    /// </summary>
    public static class Engine
    {
        private static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        private static MainThreadContext context = new MainThreadContext();
        private static bool live;
        private static int? pendingLoad;
        internal static SceneManagement.Scene activeScene;

        /// <summary>The current scene's objects, active or not, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.ToList();

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        internal static void Add(GameObject go) => objects.Add(go);

        /// <summary>Takes a built object tree out of the scene, to serve as the original for Instantiate.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.isPrefab = true;
            objects.Remove(root);
            foreach (Transform child in root.transform)
                MakePrefab(child.gameObject);
            return root;
        }

        internal static void RequestLoad(int buildIndex)
        {
            if (!scenes.ContainsKey(buildIndex))
                throw new ArgumentException($"Scene with build index {buildIndex} couldn't be loaded because it has not been added to the build settings");
            pendingLoad = buildIndex;
        }

        /// <summary>Destroys the current scene's objects and builds the scene of that index now.</summary>
        public static void LoadScene(int buildIndex)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (GameObject go in objects.ToList())
                MarkDestroyed(go);
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            live = false;
            scenes[buildIndex].build();
            activeScene = new SceneManagement.Scene(buildIndex, scenes[buildIndex].name);
            live = true;
            foreach (GameObject go in Objects)
                if (go.activeInHierarchy && !go.destroyed)
                    foreach (Component component in go.components.ToList())
                        Wake(component);
        }

        /// <summary>One frame: scene load, input, main-thread callbacks, Start, Update, coroutines, destroys.</summary>
        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            if (pendingLoad is int index)
            {
                pendingLoad = null;
                LoadScene(index);
            }
            Input.BeginFrame();
            InputSystem.InputAction.Poll();
            context.RunPending();
            List<MonoBehaviour> behaviours = Running();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                if (!behaviour.isActiveAndEnabled)
                    continue;
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Running().Where(b => b.started))
                if (behaviour.isActiveAndEnabled)
                    Send(behaviour, "Update");
            foreach (Coroutine routine in coroutines.ToList())
            {
                if (routine.owner == null || !routine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(routine);
                else if (Time.frameCount >= routine.resumeFrame && Time.time >= routine.resumeTime - 0.0001f)
                    Step(routine);
            }
            foreach (Object obj in destroyQueue.ToList())
                DestroyNow(obj);
            destroyQueue.Clear();
            Time.frameCount++;
            Time.time = Time.frameCount * Time.deltaTime;
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += Time.deltaTime)
                Frame();
        }

        /// <summary>Forgets the scene, time, input, settings and stored preferences (they are read again).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                MarkDestroyed(go);
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            pendingLoad = null;
            live = false;
            context = new MainThreadContext();
            Time.frameCount = 0;
            Time.time = 0;
            Input.Reset();
            InputSystem.InputAction.enabledActions.Clear();
            PlayerPrefs.Reset();
            QualitySettings.SetQualityLevel(0);
            RenderSettings.ambientLight = default;
            Debug.Flush();
        }

        private static List<MonoBehaviour> Running() =>
            objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>())
                .Where(b => b.awoken && b.enabled).ToList();

        /// <summary>An object that became active gets Awake the first time and OnEnable each time, with its active children.</summary>
        internal static void Activated(GameObject go)
        {
            if (!live || go.isPrefab || !objects.Contains(go))
                return;
            foreach (Component component in go.components.ToList())
            {
                if (component.awoken && component is Behaviour b && b.enabled)
                    Send(component, "OnEnable");
                else
                    Wake(component);
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    Activated(child.gameObject);
        }

        internal static void Wake(Component component)
        {
            if (!live || component.awoken || component.gameObject.isPrefab || !(component is MonoBehaviour behaviour))
                return;
            behaviour.awoken = true;
            Send(behaviour, "Awake");
            if (behaviour.enabled && !behaviour.destroyed)
                Send(behaviour, "OnEnable");
        }

        /// <summary>Calls the message by name, public or not; an exception is logged and play goes on.</summary>
        internal static void Send(Component component, string message)
        {
            Type type = component.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method == null || component.destroyed)
                return;
            try
            {
                // A message written as an IEnumerator is called but its enumerator is dropped,
                // where Unity runs it as a coroutine. An exception is logged without the stack
                // trace Unity prints.
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e) => Debug.LogError($"{e.GetType().Name}: {e.Message}");

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            if (Step(coroutine))
                coroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>Runs the routine to its next yield; false once it is over.</summary>
        private static bool Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                    return false;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                coroutines.Remove(coroutine);
                return false;
            }
            coroutine.resumeFrame = Time.frameCount + 1;
            // Only WaitForSeconds delays past the next frame. Yielding a coroutine, an IEnumerator
            // or a WaitUntil resumes one frame later, where Unity waits for it to finish or for
            // the condition to hold.
            coroutine.resumeTime = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else if (obj is Component component)
            {
                // A destroyed component gets no OnDestroy here, unlike a MonoBehaviour destroyed
                // in Unity.
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform)
                MarkDestroyed(child.gameObject);
            objects.Remove(go);
            go.destroyed = true;
            foreach (Component component in go.components)
            {
                if (component.awoken)
                    Send(component, "OnDestroy");
                component.destroyed = true;
            }
        }

        /// <summary>
        /// Unity's main-thread context: work posted from other threads (an awaited HTTP reply) runs
        /// in the next frame, which waits for the operations in flight, so a reply comes in the frame
        /// after its request.
        /// </summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
            private int inFlight;

            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (queue)
                {
                    queue.Enqueue((callback, state));
                    Monitor.PulseAll(queue);
                }
            }

            /// <summary>
            /// Runs the callback at once on the calling thread, where Unity's main-thread context,
            /// called from another thread, waits for the main thread to run it.
            /// </summary>
            public override void Send(SendOrPostCallback callback, object state) => callback(state);
            public override void OperationStarted() => Interlocked.Increment(ref inFlight);

            public override void OperationCompleted()
            {
                lock (queue)
                {
                    inFlight--;
                    Monitor.PulseAll(queue);
                }
            }

            /// <summary>Runs what was posted, waiting (up to 10 s) until no operation is in flight.</summary>
            public void RunPending()
            {
                DateTime limit = DateTime.UtcNow.AddSeconds(10);
                while (true)
                {
                    (SendOrPostCallback, object)[] work;
                    lock (queue)
                    {
                        // The frame blocks here for up to 10 seconds while a request is in flight,
                        // so a reply lands in the next frame. Unity's context does not wait for
                        // operations.
                        while (queue.Count == 0 && inFlight > 0 && DateTime.UtcNow < limit)
                            Monitor.Wait(queue, TimeSpan.FromMilliseconds(100));
                        work = queue.ToArray();
                        queue.Clear();
                    }
                    if (work.Length == 0)
                        return;
                    foreach (var (callback, state) in work)
                    {
                        try
                        {
                            callback(state);
                        }
                        catch (Exception e)
                        {
                            LogException(e);
                        }
                    }
                }
            }
        }
    }
}
