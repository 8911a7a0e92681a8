/*
 * Shows the present boxes collected on the current stage as a row of icons. Initialize creates one
 * icon for each of the resolver's second count, fills them once, and refills them on every field
 * item pickup. The filled count is the resolver's first count plus each gold present box in any
 * player's container inventory whose contents are all placement items.
 */
using System.Collections;
using System.Linq;
using TMPro;
using UniRx;
using Unity.Mathematics;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class PresentBoxCounterPresenter : BasePagePresenter
    {
        [SerializeField] private PresentBoxCounterView pageView;
        [Inject]                private ICurrentArea           currentArea;
        [Inject]                private IItemPlacementResolver itemPlacementResolver;
        [Inject]                private IFieldItemPickUpEvent fieldItemPickUpEvent;
        [Inject]                private IPlayerList            playerList;


        public override IEnumerator Initialize()
        {
            CreateCounterIcons();

            UpdateCounter();

            fieldItemPickUpEvent.OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(_ => UpdateCounter());

            yield break;
        }

        /// <summary>
        /// The icon total is read only here, so the icon count stays fixed for the life of this
        /// page.
        /// </summary>
        private void CreateCounterIcons()
        {
            (int, int) count = itemPlacementResolver.GetStagePlacementItemCount(currentArea.World, currentArea.Stage);

            pageView.CreateIcons(count.Item2);
        }

        private void UpdateCounter()
        {
            // For example, a first count of 2 plus one qualifying box held by a player gives 3,
            // which lights the first three icons.
            int presentBoxCount = itemPlacementResolver.GetStagePlacementItemCount(currentArea.World, currentArea.Stage)
                .Item1;

            foreach (IPlayer player in playerList.Players)
            {
                presentBoxCount += player.Inventory.ContainerInventory
                    .Where(x => x.Item.ID == ItemID.PresentBox_Gold)
                    .Count(IsPlacementContainerBox);
            }

            pageView.SetCount(presentBoxCount);
        }

        /// <summary>
        /// An empty container counts as a placement box, because no item fails the check.
        /// </summary>
        private bool IsPlacementContainerBox(FieldItemContainer container)
        {
            foreach (ItemData itemData in container.Container)
            {
                if (!itemPlacementResolver.IsPlacementItem(itemData.ID))
                {
                    return false;
                }
            }

            return true;
        }


        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
