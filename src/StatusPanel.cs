/*
 * Scene component that holds the status UI's serialized page container, input module, event system
 * and key guide, and shows an equipment preview's RenderTexture in a RawImage.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;
using static Gardador.SBW.InputImposter.InputActions;

namespace Gardador.SBW
{
    public class StatusPanel : MonoBehaviour, IStatusPanelSetter, IStatusPanel
    {
        [SerializeField] private RawImage rawImage;
        [SerializeField] private PageContainer statusPageContainer;
        [SerializeField] private InputSystemUIInputModule uIInputModule;
        [SerializeField] private MultiplayerEventSystem multiplayerEventSystem;
        [SerializeField] private KeyGuideParent keyGuideParent;

        private IEquipmentPreviewSetter equipmentPreview;
        public InputSystemUIInputModule UIInputModule => uIInputModule;
        public MultiplayerEventSystem MultiplayerEventSystem => multiplayerEventSystem;
        public PageContainer StatusPageContainer => statusPageContainer;
        public KeyGuideParent KeyGuideParent => keyGuideParent;

        /// <summary>
        /// Must run before DestroyEquipmentPreview, which uses the stored preview.
        /// </summary>
        public void SetEquipmentPreview(IEquipmentPreviewSetter equipmentPreview)
        {
            this.equipmentPreview = equipmentPreview;
            rawImage.texture      = equipmentPreview.RenderTexture;
        }
        
        public void DestroyEquipmentPreview()
        {
            // Clears the texture first so the image stops referencing the preview's texture before
            // the preview is destroyed.
            rawImage.texture = null;
            equipmentPreview.Destroy();
        }
    }
}
