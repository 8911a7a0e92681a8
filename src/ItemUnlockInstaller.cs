/*
 * Builds one ItemUnlockModel by hand, gives it the announced items unlocked at a configured world
 * and stage, and binds that instance as a singleton.
 */
using System.Linq;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class ItemUnlockInstaller : MonoInstaller
    {
        [SerializeField] private ItemConditionSettings itemConditionSettings = null;
        /// <summary>
        /// World and stage that select the unlock entry; these serialized defaults can be
        /// overridden in the inspector.
        /// </summary>
        [SerializeField] private int unlockWorld = 6;
        [SerializeField] private int unlockStage = 7;
        [SerializeField] private MainContainerKeyData mainContainerKeyData = null;
        [SerializeField] private ItemIconSpriteMasterData iconSpriteMasterData = null;

        [Inject]
        private IPlayerInputAssigner playerInputAssigner;

        public override void InstallBindings()
        {
            // Made with new, so its three dependencies are passed explicitly; the injected
            // assigner is filled into this installer before InstallBindings runs, so it must come
            // from an already built container.
            var model = new ItemUnlockModel(playerInputAssigner, iconSpriteMasterData, mainContainerKeyData);

            itemConditionSettings.TryGetUnlockItemData(unlockWorld, unlockStage, out var unlockItemData);

            // 追加されるアイテムの中でアナウンス表示があるものを候補アイテムとして格納する
            model.Set(unlockItemData.Contents.Where(x => x.IsAnnounce).ToArray());

            Container.BindInterfacesAndSelfTo<ItemUnlockModel>().FromInstance(model).AsSingle().NonLazy();
        }
    }
}
