// Stand-in for the Unity engine: scenes. A scene's objects come from a builder that the host registers under its name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public string name
        {
            get
            {
                string n;
                return SceneManager.names.TryGetValue(handle, out n) ? n : "";
            }
        }

        public bool isLoaded
        {
            get { return SceneManager.names.ContainsKey(handle); }
        }

        public bool IsValid()
        {
            return isLoaded;
        }
    }

    public static class SceneManager
    {
        internal const int DontDestroyScene = -1;
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, int> buildIndexes = new Dictionary<string, int>();
        static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly Dictionary<AsyncOperation, LoadSceneMode> modes = new Dictionary<AsyncOperation, LoadSceneMode>();
        static int nextHandle = 1;
        static int activeHandle;
        internal static int CreatingInScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Engine.FrameStart += ProcessPending;
        }

        /// <summary>The host's part: what a scene holds, built when the scene loads.</summary>
        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        /// <summary>A scene of the build settings, with its index there.</summary>
        public static void Register(string sceneName, Action build, int buildIndex)
        {
            builders[sceneName] = build;
            buildIndexes[sceneName] = buildIndex;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(activeHandle);
        }

        /// <summary>The names of the loaded scenes, the active one first.</summary>
        public static IEnumerable<string> LoadedSceneNames
        {
            get { return names.OrderBy(p => p.Key == activeHandle ? 0 : 1).ThenBy(p => p.Key).Select(p => p.Value); }
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            // Loading by build index always throws here, unlike Unity, which loads the scene at
            // that index of the build settings.
            throw new ArgumentException("Scenes are loaded by name here; no build index " + sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode);
        }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            modes[op] = mode;
            pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            int handle = names.FirstOrDefault(p => p.Value == sceneName).Key;
            if (handle != 0)
                Unload(handle);
            // The scene is unloaded and the operation finished before this returns, unlike Unity,
            // where the unload completes on later frames.
            op.Finish();
            return op;
        }

        static void ProcessPending()
        {
            foreach (var p in pending.ToList())
            {
                AsyncOperation op = p.Value;
                if (op.progressRaw < 0.9f)
                {
                    op.progressRaw = Math.Min(0.9f, op.progressRaw + 0.45f);
                    continue;
                }
                if (!op.allowSceneActivation)
                    continue;
                pending.Remove(p);
                Load(p.Key, modes[op]);
                modes.Remove(op);
                op.Finish();
            }
        }

        /// <summary>Loads a scene at once, as the start of the program and the tests do.</summary>
        public static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            Load(sceneName, mode);
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (int h in names.Keys.ToList())
                    Unload(h);
            }
            int handle = nextHandle++;
            names[handle] = sceneName;
            if (mode == LoadSceneMode.Single)
                activeHandle = handle;
            int before = CreatingInScene;
            CreatingInScene = handle;
            try
            {
                Engine.Build(builders[sceneName]);
            }
            finally
            {
                CreatingInScene = mode == LoadSceneMode.Single ? handle : before;
            }
            if (sceneLoaded != null)
                sceneLoaded(new Scene(handle), mode);
            int buildIndex;
            Engine.Broadcast("OnLevelWasLoaded", buildIndexes.TryGetValue(sceneName, out buildIndex) ? buildIndex : -1);
        }

        static void Unload(int handle)
        {
            foreach (GameObject go in GameObject.All.Where(g => g.sceneHandle == handle && g.transform.parent == null).ToList())
                Engine.DestroyNow(go);
            names.Remove(handle);
        }

        internal static void ResetAll()
        {
            names.Clear();
            pending.Clear();
            modes.Clear();
            activeHandle = 0;
            CreatingInScene = 0;
        }
    }
}
