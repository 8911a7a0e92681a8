/*
 * A screen-navigator page that holds the stage map. It instantiates a map prefab under a root,
 * colours the map parts as locked, unlocked or current, and places a player face marker. Open
 * saves the map root's world position and scale, moves the root onto the background and resets its
 * scale to one. Close hides the background and restores the saved values, so Close relies on an
 * earlier Open; without one, the root goes back to zero vectors. The colour and delay settings are
 * exposed read-only for other code.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Gardador.SBW
{
    public class StageMapPageView : UnityScreenNavigator.Runtime.Core.Page.Page
    {
        [SerializeField]
        private Transform mapRoot = null!;

        [SerializeField]
        private CanvasGroup canvasGroup = null!;

        [SerializeField]
        private GameObject backGroundObject = null!;

        [SerializeField]
        private Color lockedAreaColor = default;

        [SerializeField]
        private Color unlockedAreaColor = default;

        [SerializeField]
        private Color currentAreaColor = default;

        [SerializeField]
        private float showLineDelaySeconds = default;

        [SerializeField]
        private Image playerPositionMarker = null!;

        [SerializeField]
        private PlayerFaceIconSpriteData faceIconSpriteData = null!;

        [Inject]
        private DiContainer container = null!;

        public Color LockedAreaColor => this.lockedAreaColor;

        public Color UnlockedAreaColor => this.unlockedAreaColor;

        public Color CurrentAreaColor => this.currentAreaColor;

        public float ShowLineDelaySeconds => this.showLineDelaySeconds;

        private Vector3 prevMapRootPosition;

        private Vector3 prevMapRootLocalScale;

        public void SetActive(bool IsActive) => this.mapRoot.gameObject.SetActive(IsActive);

        public StageMap CreateMap(StageMap prefab)
        {
            // Made through the container so the map gets injected. Moving it to the first sibling
            // places it before the root's other children, and in Unity UI that draws it behind
            // them.
            var stageMap = this.container.InstantiatePrefabForComponent<StageMap>(prefab, this.mapRoot);
            stageMap.transform.SetAsFirstSibling();

            foreach (var parts in stageMap.StageMapPartsList)
            {
                // Every part starts in the locked colour until AreaStarted recolours it.
                parts.SetColor(this.lockedAreaColor);
            }

            return stageMap;
        }

        public void SetAlpha(float alpha) => this.canvasGroup.alpha = alpha;

        public void Open()
        {
            this.prevMapRootPosition = this.mapRoot.transform.position;
            this.prevMapRootLocalScale = this.mapRoot.transform.localScale;

            this.backGroundObject.SetActive(true);
            this.mapRoot.transform.position = this.backGroundObject.transform.position;
            this.mapRoot.transform.localScale = Vector3.one;
        }

        public void Close()
        {
            this.backGroundObject.SetActive(false);
            this.mapRoot.transform.position = this.prevMapRootPosition;
            this.mapRoot.transform.localScale = this.prevMapRootLocalScale;
        }

        /// <summary>
        /// After this call no part stays locked. For example, with areaIndex 2, the part whose Area
        /// is 2 gets currentAreaColor and every other part gets unlockedAreaColor.
        /// </summary>
        public void AreaStarted(StageMap stageMap, int areaIndex)
        {
            foreach (var parts in stageMap.StageMapPartsList)
            {
                var color = areaIndex == parts.Area ? this.currentAreaColor : this.unlockedAreaColor;
                parts.SetColor(color);
            }
        }

        /// <summary>
        /// The position is taken as local coordinates in the marker's parent.
        /// </summary>
        public void SetPlayerMarkerPosition(Vector2 position) => this.playerPositionMarker.rectTransform.localPosition = (Vector3)position;

        public void SetPlayerFaceIcon(int playerIndex, PlayerCharacterType characterType)
            => this.playerPositionMarker.sprite = this.faceIconSpriteData.GetFaceIconSprite(playerIndex, characterType);

        private void OnDestroy()
        {
            this.container = null!;

            // The face icon sprite data is disposed together with the page.
            this.faceIconSpriteData.Dispose();
        }
    }
}
