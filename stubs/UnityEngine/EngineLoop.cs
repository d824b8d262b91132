// Stand-in for the Unity engine (UnityEngine): the frame loop and the lifecycle messages. The
// player and the tests drive it: EngineLoop.Step() runs one frame, EngineLoop.Reset() starts over.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that the player and the tests drive: one frame is 1/60 s of game time.
    /// FrameStarted runs before the frame's Update messages, FrameEnded after its LateUpdate.
    /// </summary>
    public static partial class EngineLoop
    {
        public const float FrameSeconds = 1f / 60f;

        public static event Action FrameStarted;
        public static event Action FrameEnded;

        /// <summary>After Reset: the other stand-ins drop what they keep (timers, tweens, sounds).</summary>
        public static event Action WasReset;

        /// <summary>Scene name to the component class that the scene is built from.</summary>
        public static readonly Dictionary<string, Type> SceneTypes = new Dictionary<string, Type>();

        /// <summary>The folder that Resources.Load reads (Resources/ under the current or the program's folder).</summary>
        public static string ResourcesRoot { get; set; } = DefaultResourcesRoot();

        /// <summary>The data folder: Application.persistentDataPath, where PlayerPrefs are kept.</summary>
        public static string DataFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>Application.version.</summary>
        public static string Version { get; set; } = "1.0.0";

        /// <summary>Application.platform.</summary>
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;

        /// <summary>Set by Application.Quit: the host ends the loop.</summary>
        public static bool QuitRequested { get; internal set; }

        static readonly List<Component> live = new List<Component>();
        static readonly List<Component> pendingStarts = new List<Component>();
        static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Coroutine> waiting = new List<Coroutine>();
        internal static List<Coroutine> endOfFrame = new List<Coroutine>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        static string DefaultResourcesRoot()
        {
            var here = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
            return Directory.Exists(here) ? here : Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        static readonly System.Diagnostics.Stopwatch sinceLastFrame = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// Runs one frame. While a web request is under way, a frame takes at least 1/60 s of real
        /// time (less when an answer comes), so game time does not run ahead of the network.
        /// </summary>
        public static void Step()
        {
            var remaining = FrameSeconds - sinceLastFrame.Elapsed.TotalSeconds;
            var requests = Networking.UnityWebRequest.inFlight;
            if (remaining > 0 && requests.Count > 0)
            {
                System.Threading.Tasks.Task.WaitAny(requests.ToArray(), TimeSpan.FromSeconds(remaining));
            }
            sinceLastFrame.Restart();
            Time.Advance();
            Input.NextFrame();
            foreach (var operation in operations.ToArray())
            {
                if (operation.Advance())
                {
                    operations.Remove(operation);
                    try
                    {
                        operation.Complete();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            Raise(FrameStarted);
            SceneData.SendEvents();

            foreach (var component in pendingStarts.ToArray())
            {
                if (component.destroyed || component.started)
                {
                    pendingStarts.Remove(component);
                }
                else if (component.enabledNotified)
                {
                    pendingStarts.Remove(component);
                    component.started = true;
                    Send(component, Messages.For(component.GetType()).Start);
                }
            }

            foreach (var component in live.ToArray())
            {
                var update = Messages.For(component.GetType()).Update;
                if (update != null && component.started && component.enabledNotified && !component.destroyed)
                {
                    Send(component, update);
                }
            }

            var resuming = waiting.ToArray();
            waiting.Clear();
            foreach (var coroutine in resuming)
            {
                if (coroutine.done)
                {
                    continue;
                }
                if (coroutine.IsReady())
                {
                    coroutine.Run();
                }
                else
                {
                    waiting.Add(coroutine);
                }
            }

            foreach (var component in live.ToArray())
            {
                var lateUpdate = Messages.For(component.GetType()).LateUpdate;
                if (lateUpdate != null && component.started && component.enabledNotified && !component.destroyed)
                {
                    Send(component, lateUpdate);
                }
            }
            Raise(FrameEnded);

            var atEnd = endOfFrame;
            endOfFrame = new List<Coroutine>();
            foreach (var coroutine in atEnd)
            {
                if (!coroutine.done)
                {
                    coroutine.Run();
                }
            }

            // Objects whose Destroy time has come are destroyed only here, after the end-of-frame
            // coroutines, so those coroutines still find them alive; in Unity, destruction happens
            // before rendering, and so before WaitForEndOfFrame resumes.
            for (int pass = 0; pass < 10; pass++)
            {
                var due = destroyQueue.Where(d => d.time <= Time.time).ToArray();
                if (due.Length == 0)
                {
                    break;
                }
                destroyQueue.RemoveAll(d => d.time <= Time.time);
                foreach (var (target, _) in due)
                {
                    if (target)
                    {
                        DestroyNow(target);
                    }
                }
            }
            live.RemoveAll(c => c.destroyed);
        }

        /// <summary>
        /// Starts over: every object is destroyed, time goes back to zero, scenes, prefabs, loaded
        /// assets and game-level event subscribers are dropped. The settings above stay.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in SceneManagement.SceneManager.AllRoots().ToArray())
            {
                DestroyNow(root);
            }
            Resources.Clear();
            live.Clear();
            pendingStarts.Clear();
            destroyQueue.Clear();
            waiting.Clear();
            endOfFrame.Clear();
            operations.Clear();
            Networking.UnityWebRequest.inFlight.Clear();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            QuitRequested = false;
            SceneData.Reset();
            Raise(WasReset);
        }

        static void Raise(Action hooks)
        {
            if (hooks == null)
            {
                return;
            }
            foreach (Action hook in hooks.GetInvocationList())
            {
                try
                {
                    hook();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Calls a message; a thrown exception is logged, as the engine does.</summary>
        internal static void Send(Component component, MethodInfo message)
        {
            if (message == null)
            {
                return;
            }
            try
            {
                var result = message.Invoke(component, null);
                // Any message that returns an IEnumerator is started as a coroutine here, Update
                // included, whereas Unity accepts a coroutine for Start but reports an error for
                // an Update that is one.
                if (result is IEnumerator routine && component is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, component);
            }
        }

        /// <summary>Brings an object and everything below it to the state its active flags ask for.</summary>
        internal static void Refresh(GameObject gameObject)
        {
            foreach (var component in gameObject.components.ToArray())
            {
                Refresh(component);
            }
            foreach (var child in gameObject.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>Awake once the object is active; OnEnable/OnDisable as it is switched on or off.</summary>
        internal static void Refresh(Component component)
        {
            if (component.destroyed || component is Transform)
            {
                return;
            }
            var gameObject = component.gameObject;
            var messages = Messages.For(component.GetType());
            if (!component.awoken)
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }
                component.awoken = true;
                live.Add(component);
                pendingStarts.Add(component);
                Send(component, messages.Awake);
            }
            bool on = !component.destroyed && gameObject.activeInHierarchy && component.IsSwitchedOn;
            if (on && !component.enabledNotified)
            {
                component.enabledNotified = true;
                Send(component, messages.OnEnable);
            }
            else if (!on && component.enabledNotified)
            {
                component.enabledNotified = false;
                Send(component, messages.OnDisable);
            }
            if (!gameObject.activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.StopAllCoroutines();
            }
        }

        internal static void QueueDestroy(Object target, float time)
        {
            destroyQueue.Add((target, time));
        }

        /// <summary>OnDisable and OnDestroy, then the object is gone.</summary>
        internal static void DestroyNow(Object target)
        {
            if (target is GameObject gameObject)
            {
                var all = gameObject.Descendants().ToList();
                var components = all.SelectMany(g => g.components).Where(c => !(c is Transform)).ToList();
                foreach (var component in components.Where(c => c.enabledNotified))
                {
                    component.enabledNotified = false;
                    Send(component, Messages.For(component.GetType()).OnDisable);
                }
                foreach (var component in components.Where(c => c.awoken && !c.destroyed))
                {
                    Send(component, Messages.For(component.GetType()).OnDestroy);
                }
                foreach (var g in all)
                {
                    foreach (var component in g.components)
                    {
                        (component as MonoBehaviour)?.StopAllCoroutines();
                        component.destroyed = true;
                    }
                    g.destroyed = true;
                }
                var parent = gameObject.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(gameObject.transform);
                }
                else
                {
                    SceneManagement.SceneManager.MoveRoot(gameObject, null);
                }
            }
            else if (target is Component component)
            {
                if (component.enabledNotified)
                {
                    component.enabledNotified = false;
                    Send(component, Messages.For(component.GetType()).OnDisable);
                }
                if (component.awoken)
                {
                    Send(component, Messages.For(component.GetType()).OnDestroy);
                }
                (component as MonoBehaviour)?.StopAllCoroutines();
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
        }
    }

    /// <summary>The messages a component class answers, found by name (private ones too) and cached.</summary>
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        public MethodInfo Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy;

        public static Messages For(Type type)
        {
            if (!cache.TryGetValue(type, out var messages))
            {
                messages = new Messages
                {
                    Awake = FindMessage(type, "Awake"),
                    Start = FindMessage(type, "Start"),
                    Update = FindMessage(type, "Update"),
                    LateUpdate = FindMessage(type, "LateUpdate"),
                    OnEnable = FindMessage(type, "OnEnable"),
                    OnDisable = FindMessage(type, "OnDisable"),
                    OnDestroy = FindMessage(type, "OnDestroy"),
                };
                cache[type] = messages;
            }
            return messages;
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            var method = FindMethod(type, name);
            return method != null && method.GetParameters().Length == 0 ? method : null;
        }

        /// <summary>The most derived instance method of that name, of any access.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                var method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length)
                    .FirstOrDefault();
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }
    }
}
