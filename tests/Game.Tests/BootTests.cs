using System;
using System.Reflection;
using Gardador.SBW.Host;
using UniRx;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// The start as the host builds it: every project binding made, the summary load started, the end at the licence check.
    /// </summary>
    public class BootTests : EngineTest
    {
        // What ProjectInstaller binds: each concrete type, or for an interface-only binding its interface.
        static readonly Type[] ProjectBindings =
        {
            typeof(StageListSettings), typeof(PcPlayerInputAssigner), typeof(PlayerModelPrefabListData), typeof(PlayerModelPrefabRepository),
            typeof(PlayerModelGenerator), typeof(ItemListData), typeof(ItemDataRepository), typeof(ItemPlacementListData), typeof(ItemPlacementResolver),
            typeof(ShopItemListData), typeof(ShopItemRepository), typeof(ItemPurchaser), typeof(EquipmentAccessoryPrefabListData),
            typeof(EquipmentPrefabRepository), typeof(PlayerEquipmentSlotList), typeof(EquipmentSlotUpdateEvent), typeof(PlayerAbilitySlotList),
            typeof(WorldMasterData), typeof(CoinMasterData), typeof(TutorialSettings), typeof(TutorialUnlocker), typeof(SystemOptionSettings),
            typeof(DisplaySettingManager), typeof(AchievementContentsUnlocker), typeof(GameProgressHolder), typeof(GameProgressUpdater),
            typeof(SushiCoinHolder), typeof(StageConditionRepository), typeof(StageSelectMapUnlockConditionRepository), typeof(ItemConditionRepository),
            typeof(IItemConditionSettings), typeof(ITutorialConditionSettings), typeof(HiddenTomConditionRepository), typeof(PlayerLeaderCondition),
            typeof(DemoMovieModel), typeof(SkipModel), typeof(SelectedStageModel), typeof(IGameSaveDataStartSetting), typeof(SaveDataHolder),
            typeof(SaveLoadEvent), typeof(AchievementService), typeof(ScreenService), typeof(GameFlowService), typeof(DynamicResolutionService),
            typeof(SlowMotionEffector), typeof(PauseEvent), typeof(BackgroundPauser), typeof(BackgroundExecutionDetector),
            typeof(IVoiceLocalizeSettings), typeof(IHiddenSushiCoinAcquiredRepository)
        };

        [Fact]
        public void StartMakesTheProjectBindingsStartsTheSummaryLoadAndQuitsAtTheLicenceCheck()
        {
            // As in a fresh process: other tests leave the save service initialised.
            Gardador.SavefileService.initialized = false;
            Boot.Build(Wiring.InputActions);
            ProjectInstaller installer = ProjectContext.Instance.GetComponent<ProjectInstaller>();
            Assert.All(typeof(ProjectInstaller).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), field => Assert.NotNull(field.GetValue(installer)));
            DiContainer container = ProjectContext.Instance.Container;
            Assert.All(ProjectBindings, bound => Assert.True(bound.IsInstanceOfType(container.Resolve(bound)), bound.Name));
            // Set by PcPlayerInputAssigner.Initialize.
            Assert.NotNull(PcPlayerInputAssigner.TryGetDeviceForSlot(0));
            SaveLoadEvent saveLoadEvent = container.Resolve<SaveLoadEvent>();
            bool summariesLoaded = false;
            saveLoadEvent.OnAllSummariesLoaded.Subscribe(_ => summariesLoaded = true);

            Assert.Equal(1, EngineLoop.Run(600));
            Assert.True(container.Resolve<ScreenService>().Loading.IsActive);
            // BootLoader made the save slots and started the summary load, which may still be running when the loop stops.
            Assert.All(saveLoadEvent.FileInfos, Assert.NotNull);
            Assert.True(saveLoadEvent.LoadingSummaries || summariesLoaded);
            Assert.False(Gardador.SteamManager.Initialized);
        }
    }
}
