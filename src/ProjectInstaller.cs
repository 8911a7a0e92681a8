/*
 * Registers game-wide services, repositories and data assets in a Zenject container. Assets
 * assigned in the inspector are bound by instance, and the stage list settings and the input
 * assigner are constructed here with explicit arguments. Two services come from new prefab copies,
 * and the container constructs the rest from these bindings. Every binding is AsSingle and
 * NonLazy, so all objects exist once installation finishes; the order of the lines does not set
 * construction order, which follows constructor dependencies.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class ProjectInstaller : MonoInstaller
    {
        [SerializeField] private StageListData stageListData = default;
        [SerializeField] private ItemListData itemListData;
        [SerializeField] private ItemConditionSettings itemConditionSettings;
        [SerializeField] private TutorialConditionSettings tutorialConditionSettings;
        [SerializeField] private PlayerModelPrefabListData playerModelPrefabListData;
        [SerializeField] private EquipmentAccessoryPrefabListData equipmentAccessoryPrefabListData;
        [SerializeField] private WorldMasterData worldMasterData;
        [SerializeField] private ShopItemListData shopItemListData;
        [SerializeField] private CoinMasterData coinMasterData;
        [SerializeField] private ItemPlacementListData itemPlacementListdata;
        [SerializeField] private TutorialSettings tutorialSettings;
        [SerializeField] private GameObject playerInputPrefab;
        [SerializeField] private SystemOptionSettings systemOptionPrefab;
        [SerializeField] private ScreenService screenServicePrefab;
        [SerializeField] private GameSaveDataStartSetting gameSaveDataStartSetting;

        public override void InstallBindings()
        {
            // ステージリストの各種設定
            var stageListSettings = new StageListSettings(stageListData);
            // The settings object is built from the stage list asset before binding, so the
            // container serves this prebuilt instance instead of constructing its own.
            Container.BindInterfacesAndSelfTo<StageListSettings>().FromInstance(stageListSettings).AsSingle().NonLazy();

            // Built by hand because it takes the input prefab and this installer's transform, and
            // neither is bound in the container.
            var playerInputAssigner = new PcPlayerInputAssigner(playerInputPrefab, transform);
            // Binding with interfaces lets consumers request the assigner through any interface it
            // implements rather than the PC-specific class.
            Container.BindInterfacesAndSelfTo<PcPlayerInputAssigner>().FromInstance(playerInputAssigner).AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<PlayerModelPrefabListData>().FromInstance(playerModelPrefabListData).AsSingle().NonLazy();
            // Repositories and services without FromInstance are constructed by the container,
            // which can inject the data assets bound here.
            Container.BindInterfacesAndSelfTo<PlayerModelPrefabRepository>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<PlayerModelGenerator>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<ItemListData>().FromInstance(itemListData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ItemDataRepository>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<ItemPlacementListData>().FromInstance(itemPlacementListdata).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ItemPlacementResolver>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<ShopItemListData>().FromInstance(shopItemListData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ShopItemRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ItemPurchaser>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<EquipmentAccessoryPrefabListData>().FromInstance(equipmentAccessoryPrefabListData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EquipmentPrefabRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerEquipmentSlotList>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EquipmentSlotUpdateEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerAbilitySlotList>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<WorldMasterData>().FromInstance(worldMasterData).AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<CoinMasterData>().FromInstance(coinMasterData).AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<TutorialSettings>().FromInstance(tutorialSettings).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TutorialUnlocker>().AsSingle().NonLazy();

            // A fresh copy of the options prefab is instantiated and its SystemOptionSettings
            // component is what gets bound, so the prefab asset itself is never the injected
            // object.
            Container.BindInterfacesAndSelfTo<SystemOptionSettings>().FromComponentsInNewPrefab(systemOptionPrefab).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DisplaySettingManager>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<AchievementContentsUnlocker>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GameProgressHolder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GameProgressUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SushiCoinHolder>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<StageConditionRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageSelectMapUnlockConditionRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ItemConditionRepository>().AsSingle().NonLazy();
            // BindInterfacesTo registers only the interfaces, so these settings can be injected
            // through an interface but not by their concrete class from this container.
            Container.BindInterfacesTo<ItemConditionSettings>().FromInstance(itemConditionSettings).AsSingle().NonLazy();
            Container.BindInterfacesTo<TutorialConditionSettings>().FromInstance(tutorialConditionSettings).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<HiddenTomConditionRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerLeaderCondition>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<DemoMovieModel>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<SkipModel>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<SelectedStageModel>().AsSingle().NonLazy();

            // ゲーム開始時のセーブデータ設定
            Container.BindInterfacesTo<GameSaveDataStartSetting>().FromInstance(gameSaveDataStartSetting).AsSingle().NonLazy();
            // The start settings asset above is bound only by its interfaces, in the same way as
            // the condition settings.
            Container.BindInterfacesAndSelfTo<SaveDataHolder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SaveLoadEvent>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<AchievementService>().AsSingle().NonLazy();
            // Like the options prefab, a new copy of the screen service prefab supplies the single
            // ScreenService component.
            Container.BindInterfacesAndSelfTo<ScreenService>().FromComponentInNewPrefab(screenServicePrefab).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GameFlowService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DynamicResolutionService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SlowMotionEffector>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PauseEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<BackgroundPauser>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<BackgroundExecutionDetector>().AsSingle().NonLazy();

            // Only interfaces are bound and no instance is given, so the container builds the
            // object but it cannot be injected by its class.
            Container.BindInterfacesTo<VoiceLocalizeSettings>().AsSingle().NonLazy();

            // Same pattern: built by the container and exposed only through its interfaces.
            Container.BindInterfacesTo<HiddenSushiCoinAcquiredRepository>().AsSingle().NonLazy();
        }
    }
}
