/*
 * Scene entry component that asks for its scene to be made active on load and keeps the Scene it
 * was loaded into.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class DemoMovieScene : MonoBehaviour, IGameFlowScene
    {
        public bool IsActiveScene => true;
        public UnityEngine.SceneManagement.Scene Scene { get; private set; }

        public void OnLoaded(UnityEngine.SceneManagement.Scene scene)
        {
            this.Scene = scene;
        }
        public void OnTransitioned()
        {
        }

    }
}
