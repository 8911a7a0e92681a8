/*
 * A status menu page that creates status panels under a root transform from one of four prefabs:
 * single, multi-player, and the first and second layouts for two players. Panels are built through
 * the Zenject container so each one gets its dependencies injected. The page also exposes settings
 * that the presenter reads: the coin counter view, the coin animation duration and the preview
 * offset per player. The container reference is cleared on destroy.
 */
using TMPro;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class StatusMenuPageView : Page
    {
        [SerializeField]
        Transform root;
        [SerializeField]
        StatusPanel singleStatusPanelPrefab;
        [SerializeField]
        StatusPanel multiStatusPanelPrefab;
        [SerializeField]
        StatusPanel twoPlayerStatusPanel1PPrefab;
        [SerializeField]
        StatusPanel twoPlayerStatusPanel2PPrefab;
        [SerializeField]
        SushiCoinCounterView sushiCoinCounterView;
        [SerializeField]
        float sushiCoinAnimationDuration;
        [SerializeField]
        Vector3 previewOffset;

        [Inject]
        DiContainer container;

        public float SushiCoinAnimationDuration => sushiCoinAnimationDuration;
        /// <summary>
        /// This is one step per player; the presenter multiplies it by the player index, so with
        /// (5,0,0) player 0 sits at the origin and player 2 at (10,0,0).
        /// </summary>
        public Vector3 PreviewOffset => previewOffset;
        public ISushiCoinCounterViewSetter SushiCoinCounterView => sushiCoinCounterView;

        public IStatusPanelSetter CreateSingleStatusPanel()
        {
            // The spawned panel is parented under root, and its IStatusPanelSetter component is
            // returned.
            return container.InstantiatePrefabForComponent<IStatusPanelSetter>(singleStatusPanelPrefab, root);
        }

        public IStatusPanelSetter CreateMultiStatusPanel()
        {
            return container.InstantiatePrefabForComponent<IStatusPanelSetter>(multiStatusPanelPrefab, root);
        }

        public IStatusPanelSetter CreateTwoPlayerStatusPanel1P()
        {
            return container.InstantiatePrefabForComponent<IStatusPanelSetter>(twoPlayerStatusPanel1PPrefab, root);
        }

        public IStatusPanelSetter CreateTwoPlayerStatusPanel2P()
        {
            return container.InstantiatePrefabForComponent<IStatusPanelSetter>(twoPlayerStatusPanel2PPrefab, root);
        }

        void OnDestroy()
        {
            container = null;
        }
    }
}
