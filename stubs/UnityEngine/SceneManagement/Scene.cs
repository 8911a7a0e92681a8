// Working replacement for Unity's Scene: a handle onto a stand-in scene, with its name, load state and root objects.
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly int sceneHandle;

        internal Scene(int handle)
        {
            sceneHandle = handle;
        }

        public int handle
        {
            get
            {
                return sceneHandle;
            }
        }

        public string name
        {
            get
            {
                return Scenes.Find(sceneHandle)?.name;
            }
        }

        public int buildIndex
        {
            get
            {
                return Scenes.Find(sceneHandle)?.buildIndex ?? -1;
            }
        }

        public bool isLoaded
        {
            get
            {
                return Scenes.Find(sceneHandle)?.isLoaded ?? false;
            }
        }

        public bool IsValid()
        {
            Scenes.SceneData data = Scenes.Find(sceneHandle);
            return data != null && data.isLoaded;
        }

        public GameObject[] GetRootGameObjects()
        {
            Scenes.SceneData data = Scenes.Find(sceneHandle);
            // An unknown handle gives an empty array here, whereas Unity throws an
            // ArgumentException for a scene that is not valid or not loaded.
            return data == null ? new GameObject[0] : Scenes.RootObjects(data).ToArray();
        }

        public static bool operator ==(Scene left, Scene right)
        {
            return left.sceneHandle == right.sceneHandle;
        }

        public static bool operator !=(Scene left, Scene right)
        {
            return left.sceneHandle != right.sceneHandle;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && scene.sceneHandle == sceneHandle;
        }

        public override int GetHashCode()
        {
            return sceneHandle;
        }
    }
}
