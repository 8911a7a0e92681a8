/*
 * Holds the serialized input components and key guide for an option page and exposes them
 * read-only, so other code can reach them without changing the references assigned in the scene.
 */
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using UniRx;
using UnityEngine.InputSystem;
using TMPro;

namespace Gardador.SBW
{
    public class BaseOptionPageView : Page
    {
        /// <summary>
        /// Each field is set in the inspector, and each getter returns the field unchanged.
        /// </summary>
        [SerializeField]
        private MultiplayerEventSystem multiplayerEventSystem = default;
        [SerializeField]
        private InputSystemUIInputModule uiInputModule = default;
        [SerializeField]
        private KeyGuideParent keyGuideParent = default;

        public InputSystemUIInputModule UIInputModule
            => uiInputModule;

        public MultiplayerEventSystem MultiplayerEventSystem
            => multiplayerEventSystem;

        public KeyGuideParent KeyGuideParent
            => keyGuideParent;
    }
}
