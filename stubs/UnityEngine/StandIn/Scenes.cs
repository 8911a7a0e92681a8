// Stand-in engine scene list: empty scenes made by name (no scene files exist), the active scene and DontDestroyOnLoad.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Scenes
    {
        internal sealed class SceneData
        {
            internal int handle;
            internal string name;
            internal int buildIndex = -1;
            internal bool isLoaded = true;
        }

        const string DontDestroyOnLoadName = "DontDestroyOnLoad";
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        static readonly Dictionary<int, SceneData> byHandle = new Dictionary<int, SceneData>();
        static readonly Dictionary<string, int> buildIndices = new Dictionary<string, int>();
        static SceneData dontDestroyOnLoad;
        internal static SceneData Active;
        static int nextHandle;

        // Makes a loaded, empty scene of that name; Single first unloads every loaded scene but DontDestroyOnLoad.
        public static Scene Create(string name)
        {
            return Create(name, LoadSceneMode.Additive);
        }

        public static Scene Create(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData loaded in Loaded.ToArray())
                {
                    Unload(loaded);
                }
            }
            SceneData data = NewScene(name);
            Loaded.Add(data);
            if (Active == null || mode == LoadSceneMode.Single)
            {
                SetActive(data);
            }
            if (mode == LoadSceneMode.Single)
            {
                Time.levelLoadTime = Time.time;
            }
            Debug.Log("[Engine] scene '" + name + "' loaded (empty: no scene files here)");
            SceneManager.RaiseSceneLoaded(new Scene(data.handle), mode);
            return new Scene(data.handle);
        }

        static SceneData NewScene(string name)
        {
            if (!buildIndices.TryGetValue(name, out int buildIndex))
            {
                buildIndex = buildIndices.Count;
                buildIndices[name] = buildIndex;
            }
            SceneData data = new SceneData { handle = ++nextHandle, name = name, buildIndex = buildIndex };
            byHandle[data.handle] = data;
            return data;
        }

        internal static string NameOfBuildIndex(int buildIndex)
        {
            return buildIndices.FirstOrDefault(entry => entry.Value == buildIndex).Key;
        }

        internal static Scene DontDestroyOnLoadScene
        {
            get
            {
                if (dontDestroyOnLoad == null)
                {
                    dontDestroyOnLoad = new SceneData { handle = ++nextHandle, name = DontDestroyOnLoadName };
                    byHandle[dontDestroyOnLoad.handle] = dontDestroyOnLoad;
                }
                return new Scene(dontDestroyOnLoad.handle);
            }
        }

        internal static SceneData Find(int handle)
        {
            return byHandle.TryGetValue(handle, out SceneData data) ? data : null;
        }

        // The scene a new root GameObject goes into: the active one (an "Untitled" scene is made if none is loaded).
        internal static SceneData SceneForNewObject()
        {
            if (Active == null || !Active.isLoaded)
            {
                SceneData data = NewScene("Untitled");
                Loaded.Add(data);
                SetActive(data);
            }
            return Active;
        }

        internal static void SetActive(SceneData data)
        {
            Scene previous = Active == null ? default : new Scene(Active.handle);
            Active = data;
            SceneManager.RaiseActiveSceneChanged(previous, new Scene(data.handle));
        }

        internal static IEnumerable<GameObject> RootObjects(SceneData data)
        {
            return Registry.GameObjects.Where(gameObject => !gameObject.isDestroyed && gameObject.transform.parentTransform == null && gameObject.sceneData == data).ToArray();
        }

        internal static void Unload(SceneData data)
        {
            if (!data.isLoaded || data == dontDestroyOnLoad)
            {
                return;
            }
            foreach (GameObject root in RootObjects(data))
            {
                root.DestroyNow();
            }
            data.isLoaded = false;
            Loaded.Remove(data);
            if (Active == data)
            {
                Active = null;
                if (Loaded.Count > 0)
                {
                    SetActive(Loaded[0]);
                }
            }
            SceneManager.RaiseSceneUnloaded(new Scene(data.handle));
        }

        internal static void Reset()
        {
            Loaded.Clear();
            byHandle.Clear();
            buildIndices.Clear();
            dontDestroyOnLoad = null;
            Active = null;
        }
    }
}
