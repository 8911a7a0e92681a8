/*
 * Holds the inspector-set list of key items to count, each flagged to show even at zero. It
 * instantiates count views under a root through the DI container so that they receive injection.
 * The container reference is cleared on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    [System.Serializable]
    public class PortalKeyViewData
    {
        [SerializeField] private ItemID fieldItemID;
        [SerializeField] private bool isShowDefault;

        public ItemID FieldItemID      => fieldItemID;
        public bool   IsShowDefault => isShowDefault;
    }


    /// <summary>
    ///     入場に必要なアイテムの所持数表示機能：MVPパターンのView
    /// </summary>
    public class PortalKeyCounterPageView : Page
    {
        [SerializeField] private       PortalKeyCountView         portalKeyCountViewPrefab;
        [SerializeField] private       Transform                  portalKeyCountViewRoot;
        [SerializeField] private       List<PortalKeyViewData>    portalKeyViewDataList = new List<PortalKeyViewData>();

        [Inject] private DiContainer container;

        public IReadOnlyList<PortalKeyViewData> PortalKeyViewDataList => portalKeyViewDataList;

        /// <summary>
        /// Each call creates a new view. The presenter keeps at most one per configured item.
        /// </summary>
        public IPortalKeyCountView AddPortalKeyCountView()
        {
            return container.InstantiatePrefabForComponent<PortalKeyCountView>(portalKeyCountViewPrefab,
                portalKeyCountViewRoot);
        }

        private void OnDestroy()
        {
            container = null;
        }
    }
}
