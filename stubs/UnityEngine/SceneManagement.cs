// Stand-in for the Unity engine (UnityEngine.SceneManagement). No scene files exist: a scene is
// built from the component class its name stands for (EngineLoop.SceneTypes, else the class of
// that name), as one root object carrying that component.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    internal sealed class SceneData
    {
        public Scene scene;
        public string name;
        public int buildIndex = -1;
        public bool loaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal int handle;

        internal SceneData Data
        {
            get { return SceneManager.Find(handle); }
        }

        public string name
        {
            get { return Data?.name; }
        }

        public bool isLoaded
        {
            get { return Data?.loaded == true; }
        }

        public int buildIndex
        {
            get { return Data?.buildIndex ?? -1; }
        }

        public int rootCount
        {
            get { return Data?.roots.Count ?? 0; }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            return Data?.roots.ToArray() ?? new GameObject[0];
        }

        public bool Equals(Scene other)
        {
            return handle == other.handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && Equals(scene);
        }

        public override int GetHashCode()
        {
            return handle;
        }

        public static bool operator ==(Scene x, Scene y)
        {
            return x.handle == y.handle;
        }

        public static bool operator !=(Scene x, Scene y)
        {
            return x.handle != y.handle;
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, SceneData> scenes = new Dictionary<int, SceneData>();
        static readonly List<SceneData> loadedScenes = new List<SceneData>();
        static int lastHandle;
        static SceneData active;
        internal static SceneData DontDestroyOnLoadScene = Create("DontDestroyOnLoad");

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
        }

        static SceneData Create(string name)
        {
            var data = new SceneData { name = name, loaded = true };
            data.scene = new Scene { handle = ++lastHandle };
            scenes[data.scene.handle] = data;
            return data;
        }

        internal static SceneData Find(int handle)
        {
            return scenes.TryGetValue(handle, out var data) ? data : null;
        }

        internal static SceneData ActiveSceneData
        {
            get { return active; }
        }

        /// <summary>Every root object of the loaded scenes, those kept across loads last.</summary>
        internal static IEnumerable<GameObject> AllRoots()
        {
            return loadedScenes.Concat(new[] { DontDestroyOnLoadScene }).SelectMany(s => s.roots.ToArray());
        }

        internal static void MoveRoot(GameObject gameObject, SceneData target)
        {
            gameObject.sceneData?.roots.Remove(gameObject);
            gameObject.sceneData = target;
            target?.roots.Add(gameObject);
        }

        /// <summary>An empty untitled scene, as at the start; no subscribers, nothing kept.</summary>
        internal static void Reset()
        {
            scenes.Clear();
            loadedScenes.Clear();
            DontDestroyOnLoadScene.roots.Clear();
            scenes[DontDestroyOnLoadScene.scene.handle] = DontDestroyOnLoadScene;
            active = Create("");
            loadedScenes.Add(active);
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        public static int sceneCount
        {
            get { return loadedScenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return loadedScenes[index].scene;
        }

        public static Scene GetActiveScene()
        {
            return active?.scene ?? default;
        }

        public static bool SetActiveScene(Scene scene)
        {
            var data = scene.Data;
            if (data == null || !data.loaded || data == DontDestroyOnLoadScene)
            {
                return false;
            }
            if (data != active)
            {
                var previous = active.scene;
                active = data;
                activeSceneChanged?.Invoke(previous, scene);
            }
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return loadedScenes.FirstOrDefault(s => s.name == name)?.scene ?? default;
        }

        static Type SceneType(string sceneName)
        {
            if (EngineLoop.SceneTypes.TryGetValue(sceneName, out var type))
            {
                return type;
            }
            return Prefabs.ComponentType(sceneName);
        }

        /// <summary>
        /// Loads the scene within this call, unlike Unity, whose LoadScene completes the load in
        /// the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var type = SceneType(sceneName);
            if (type == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no scene class stands for it.");
                return;
            }
            Load(sceneName, type, mode);
        }

        /// <summary>Loads at the start of a frame, once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var type = SceneType(sceneName);
            if (type == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no scene class stands for it.");
                return null;
            }
            return new AsyncOperation(operation =>
            {
                operation.SetProgress(0.9f);
                if (!operation.allowSceneActivation)
                {
                    return false;
                }
                Load(sceneName, type, mode);
                return true;
            });
        }

        static void Load(string sceneName, Type type, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var loaded in loadedScenes.ToArray())
                {
                    Unload(loaded);
                }
            }
            var data = Create(sceneName);
            // The build index is the scene name's position among the EngineLoop.SceneTypes keys,
            // or -1 when the name is not there. In Unity it comes from the scene's place in the
            // build settings.
            data.buildIndex = EngineLoop.SceneTypes.Keys.ToList().IndexOf(sceneName);
            loadedScenes.Add(data);
            var root = Prefabs.Build(type, type.Name);
            MoveRoot(root, data);
            if (mode == LoadSceneMode.Single || active == null)
            {
                var previous = active?.scene ?? default;
                active = data;
                activeSceneChanged?.Invoke(previous, data.scene);
            }
            root.inert = false;
            EngineLoop.Refresh(root);
            sceneLoaded?.Invoke(data.scene, mode);
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(Scene scene)
        {
            var data = scene.Data;
            if (data == null || !data.loaded)
            {
                return false;
            }
            Unload(data);
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var data = scene.Data;
            if (data == null || !data.loaded)
            {
                return null;
            }
            // The scene is already unloaded when this returns, and the operation has nothing left
            // to do. Unity's UnloadSceneAsync unloads over later frames.
            Unload(data);
            return new AsyncOperation(_ => true);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        static void Unload(SceneData data)
        {
            foreach (var root in data.roots.ToArray())
            {
                EngineLoop.DestroyNow(root);
            }
            data.loaded = false;
            loadedScenes.Remove(data);
            scenes.Remove(data.scene.handle);
            if (active == data)
            {
                active = loadedScenes.FirstOrDefault();
            }
            sceneUnloaded?.Invoke(data.scene);
        }
    }
}
