// Working replacement for Unity's SceneManager over the stand-in scene list: loads make empty scenes; Single/Additive; events.
using System;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount
        {
            get
            {
                return Scenes.Loaded.Count;
            }
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void RaiseSceneUnloaded(Scene scene)
        {
            sceneUnloaded?.Invoke(scene);
        }

        internal static void RaiseActiveSceneChanged(Scene previous, Scene next)
        {
            activeSceneChanged?.Invoke(previous, next);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Scenes.SceneForNewObject().handle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            Scenes.SceneData data = Scenes.Find(scene.handle);
            if (data == null || !data.isLoaded || data == Scenes.Find(Scenes.DontDestroyOnLoadScene.handle))
            {
                return false;
            }
            if (data != Scenes.Active)
            {
                Scenes.SetActive(data);
            }
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            Scenes.SceneData data = Scenes.Loaded.Find(scene => scene.name == name);
            return data == null ? default : new Scene(data.handle);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(Scenes.Loaded[index].handle);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Scenes.Create(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(NameOf(sceneBuildIndex), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return new AsyncOperation(() => Scenes.Create(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Scenes.SceneData data = Scenes.Find(scene.handle);
            if (data == null || !data.isLoaded)
            {
                Debug.LogError("[Engine] cannot unload a scene that is not loaded");
                return null;
            }
            return new AsyncOperation(() => Scenes.Unload(data));
        }

        public static void MoveGameObjectToScene(GameObject gameObject, Scene scene)
        {
            if (gameObject.transform.parent != null)
            {
                throw new ArgumentException("Gameobject is not a root in a scene");
            }
            gameObject.MoveToScene(scene);
        }

        static string NameOf(int sceneBuildIndex)
        {
            // A build index with no known scene still gets a made-up name here, such as "Scene 7"
            // for index 7, so a load goes ahead; Unity logs an error instead and loads nothing.
            return Scenes.NameOfBuildIndex(sceneBuildIndex) ?? "Scene " + sceneBuildIndex;
        }
    }
}
