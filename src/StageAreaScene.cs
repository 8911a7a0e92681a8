/*
 * Marks its scene to be made active on load and stores the loaded Scene; the transition callback
 * does nothing.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class StageAreaScene : MonoBehaviour, IStageAreaScene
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
