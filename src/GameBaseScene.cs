/*
 * Keeps a fallback camera on only while no main camera exists, rechecking whenever any scene loads
 * or unloads. It never asks to be the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Gardador.SBW
{
    public class GameBaseScene : MonoBehaviour, IGameBaseScene
    {
        [SerializeField]
        private Camera blankCamera;

        public bool IsActiveScene => false;

        public void OnLoaded(Scene scene)
        {
        }
        public void OnTransitioned()
        {
        }

        public void SetActiveBlankCamera(bool value)
        {
            blankCamera.gameObject.SetActive(value);
        }

        private void Start()
        {
            // Handlers are added in Start and removed in OnDestroy, so scene events raised before
            // Start are missed and none reach a destroyed object.
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
        {
            // Camera.main finds an enabled camera tagged MainCamera. When there is none, the blank
            // camera is switched on so something still renders.
            SetActiveBlankCamera(Camera.main == null);
        }

        private void OnSceneUnloaded(Scene scene)
        {
            SetActiveBlankCamera(Camera.main == null);
        }
    }
}
