/*
 * Marks its scene to be made active on load; its load and transition callbacks do nothing.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class FirstDifficultyScene : MonoBehaviour, IFirstDifficultyScene
    {
        public bool IsActiveScene => true;

        public void OnLoaded(UnityEngine.SceneManagement.Scene scene)
        {
        }
        public void OnTransitioned()
        {
        }

    }
}
