// Stand-in for Addressables' SceneInstance: the loaded scene; activating it is an operation that finishes on the next frame.
using UnityEngine.SceneManagement;

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        internal SceneInstance(Scene scene)
        {
            Scene = scene;
        }

        public Scene Scene { get; }

        public AsyncOperation ActivateAsync()
        {
            return new AsyncOperation(null);
        }
    }
}
