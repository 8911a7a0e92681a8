using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Missions, progress and unlock bookkeeping, and the status menu's shop and slots, through the
    /// program's classes bound as its installers bind them.
    /// </summary>
    public class ProgressJobTests : EngineTest
    {
        private const int StartCoins = 500;

        public ProgressJobTests()
        {
            // SavefileService keeps its folder for the whole process; each test has its own persistentDataPath.
            SavefileService.initialized = false;
        }

        private static void BindAsset<T>(DiContainer container, T asset = null) where T : ScriptableObject
        {
            container.BindInterfacesAndSelfTo<T>().FromInstance(asset ?? ScriptableObject.CreateInstance<T>()).AsSingle().NonLazy();
        }

        // The in-stage mission bindings of IngameSettingsInstaller, with the updaters these tests judge by; the missions that finish go to the list.
        private static DiContainer BootStage(List<string> finished)
        {
            var stage = Wiring.Context<ProjectContext>(container =>
            {
                container.BindInterfacesAndSelfTo<PlayerList>().AsSingle().NonLazy();
                // GameStateModel asks for it only to count players; missions never do.
                container.Bind<IPlayerInputAssigner>().FromInstance(null);
                container.BindInterfacesAndSelfTo<GameStateModel>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<PlayerDamageEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<EnemyList>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<DefeatEnemyEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<GiftbugCounter>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<MissionConditionRepository>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<MissionEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<MissionDefeatAllEnemyUpdater>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<CheckPointEnterEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<CheckPointWaveSpawner>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<MissionReachCheckPointUpdater>().AsSingle().NonLazy();
            });
            stage.Resolve<IMissionEvent>().OnFinished.Subscribe(mission => finished.Add(mission.ID));
            return stage;
        }

        private static AbilityItemData Ability(ItemID id, string type, string parameters)
        {
            return new AbilityItemData(id, new AbilityItemExcelRow { id = id.ToString(), abilityType = type, parameters = parameters });
        }

        // ProjectInstaller's progress, item, shop and save bindings, and the status model of the map scene.
        private static DiContainer BootProject()
        {
            var stageListData = ScriptableObject.CreateInstance<StageListData>();
            Serialized.Set(stageListData, "lastWorld", 2);
            Serialized.Set(stageListData, "stageCountPerWorld", 3);
            var abilities = new[]
            {
                Ability(ItemID.Ability_LifeUp_01, "PrinceOfSteel", "HP:1"),
                Ability(ItemID.Ability_LifeUp_02, "PrinceOfSteel", "HP:2"),
                Ability(ItemID.Ability_LifeUp_03, "PrinceOfSteel", "HP:3"),
                Ability(ItemID.Ability_KickPowerUp_01, "PrinceOfFervor", "KickForceMultiplier:1.5"),
            };
            var itemListData = ScriptableObject.CreateInstance<ItemListData>();
            Serialized.Set(itemListData, "items", Array.ConvertAll(abilities, ability => (ItemData)ability));
            Serialized.Set(itemListData, "abilityItems", abilities);
            var itemConditionSettings = ScriptableObject.CreateInstance<ItemConditionSettings>();
            Serialized.Set(itemConditionSettings, "defaultObtainedItems", new[] { ItemID.Ability_LifeUp_01, ItemID.Ability_KickPowerUp_01 });
            var shopItemListData = ScriptableObject.CreateInstance<ShopItemListData>();
            Serialized.Set(shopItemListData, "shopItems", new[]
            {
                new ShopItemUnlockData(ItemID.Ability_LifeUp_01, 2),
                new ShopItemUnlockData(ItemID.Ability_LifeUp_02, 2),
                new ShopItemUnlockData(ItemID.Ability_LifeUp_03, 3),
            });
            var coinMasterData = ScriptableObject.CreateInstance<CoinMasterData>();
            var prices = (IList)typeof(CoinMasterData).GetField("priceData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(coinMasterData);
            var priceType = typeof(CoinMasterData).GetNestedType("PriceData", BindingFlags.NonPublic);
            prices.Add(Activator.CreateInstance(priceType, 2, ItemType.Ability, 500));
            prices.Add(Activator.CreateInstance(priceType, 3, ItemType.Ability, 800));
            var startSetting = ScriptableObject.CreateInstance<GameSaveDataStartSetting>();
            Serialized.Set(startSetting, "sushiCoinCount", StartCoins);
            var screenService = Wiring.ScreenServicePrefab();
            var systemOptionPrefab = Wiring.SystemOptionPrefab();
            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();

            return Wiring.Context<ProjectContext>(container =>
            {
                container.BindInterfacesAndSelfTo<StageListSettings>().FromInstance(new StageListSettings(stageListData)).AsSingle().NonLazy();
                BindAsset(container, itemListData);
                container.BindInterfacesAndSelfTo<ItemDataRepository>().AsSingle().NonLazy();
                BindAsset<ItemPlacementListData>(container);
                container.BindInterfacesAndSelfTo<ItemPlacementResolver>().AsSingle().NonLazy();
                BindAsset(container, shopItemListData);
                container.BindInterfacesAndSelfTo<ShopItemRepository>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<ItemPurchaser>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<PlayerEquipmentSlotList>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<EquipmentSlotUpdateEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<PlayerAbilitySlotList>().AsSingle().NonLazy();
                BindAsset(container, coinMasterData);
                container.BindInterfacesAndSelfTo<TutorialUnlocker>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SystemOptionSettings>().FromComponentsInNewPrefab(systemOptionPrefab).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<AchievementContentsUnlocker>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<GameProgressHolder>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<GameProgressUpdater>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SushiCoinHolder>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StageConditionRepository>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StageSelectMapUnlockConditionRepository>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<ItemConditionRepository>().AsSingle().NonLazy();
                container.BindInterfacesTo<ItemConditionSettings>().FromInstance(itemConditionSettings).AsSingle().NonLazy();
                container.BindInterfacesTo<TutorialConditionSettings>().FromInstance(ScriptableObject.CreateInstance<TutorialConditionSettings>()).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<HiddenTomConditionRepository>().AsSingle().NonLazy();
                container.BindInterfacesTo<GameSaveDataStartSetting>().FromInstance(startSetting).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SaveDataHolder>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SaveLoadEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<AchievementService>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<ScreenService>().FromComponentInNewPrefab(screenService).AsSingle().NonLazy();
                container.BindInterfacesTo<VoiceLocalizeSettings>().AsSingle().NonLazy();

                BindAsset<MainContainerKeyData>(container);
                BindAsset<CursorSettingData>(container);
                BindAsset<StatusMenuKeyData>(container);
                BindAsset<StatusTopButtonsData>(container);
                BindAsset<ItemIconSpriteMasterData>(container);
                BindAsset<EquipmentCategoryPanelsData>(container);
                BindAsset<EquipmentPreviewMasterData>(container);
                BindAsset<YesNoDialogUIKeyData>(container);
                BindAsset<ResultKeyData>(container);
                container.BindInterfacesAndSelfTo<TreasureResultModel>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StatusModel>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<EquipmentPreviewGenerator>().AsSingle().NonLazy();
            });
        }

        // What ResultModel.SaveStageCondition does to progress after a clear.
        private static void Clear(DiContainer container, int world, int stage)
        {
            container.Resolve<IStageConditionRepository>().GetCondition(world, stage).AddClearCount();
            container.Resolve<IGameProgressUpdater>().Update();
        }

        private static (int, int) Progress(DiContainer container)
        {
            var progress = container.Resolve<IGameProgressHolder>().Progress;
            return (progress.World, progress.Stage);
        }

        private static MissionData DefeatAllMission(string id, string parameters = null, bool noDamage = false)
        {
            return new MissionDefeatAllEnemy(new StageMissionExcelRow { id = id, area = 1, missionType = "AreaMission", parameters = parameters, isNoDamageMission = noDamage });
        }

        // Registered at the stage start and started when its area runs, as MissionSequencer does.
        private static MissionCondition StartMission<TUpdater>(DiContainer container, MissionData mission) where TUpdater : IMissionUpdater
        {
            var updater = container.Resolve<TUpdater>();
            updater.Register(mission);
            updater.Start(mission);
            return container.Resolve<MissionConditionRepository>().GetCondition(mission.ID);
        }

        [Fact]
        public void ADefeatAllEnemiesMissionSucceedsOnceTheDefeatLeavesNoEnemyAndFinishesOnlyOnce()
        {
            var finished = new List<string>();
            var container = BootStage(finished);
            container.Resolve<IGameStateSetter>().SetState(GameState.Playing);
            var enemies = container.Resolve<IEnemyListSetter>();
            var first = new GameObject("Enemy1").AddComponent<EnemyBehaviour>();
            var second = new GameObject("Enemy2").AddComponent<EnemyBehaviour>();
            enemies.Add(first);
            enemies.Add(second);
            var condition = StartMission<MissionDefeatAllEnemyUpdater>(container, DefeatAllMission("DefeatAll"));
            var defeats = container.Resolve<IDefeatEnemyEventTrigger>();

            // As EnemySpawner and EnemyPresenter do when an enemy dies: off the list, then the defeat.
            enemies.Remove(first);
            defeats.Notify(default);
            Assert.False(condition.IsDone.Value);
            Assert.Empty(finished);
            enemies.Remove(second);
            defeats.Notify(default);
            Assert.True(condition.IsDone.Value && condition.IsSucceed.Value);
            defeats.Notify(default);
            Assert.Equal(new[] { "DefeatAll" }, finished);
        }

        [Fact]
        public void AReachCheckPointMissionSpawnsItsWavesCheckPointAndSucceedsWhenAPlayerTouchesIt()
        {
            var finished = new List<string>();
            var container = BootStage(finished);
            container.Resolve<IGameStateSetter>().SetState(GameState.Playing);
            // The area's spawn point of wave 0, woken once the scene's context has injected it; its check point prefab carries ZenAutoInjecter.
            var prefab = Prefabs.Create("CheckPoint", typeof(ZenAutoInjecter), typeof(SphereCollider), typeof(TriggerEventObserver), typeof(CheckPointObject));
            prefab.GetComponent<SphereCollider>().isTrigger = true;
            Serialized.Set(prefab.GetComponent<CheckPointObject>(), "triggerEvent", prefab.GetComponent<TriggerEventObserver>());
            Serialized.Set(prefab.GetComponent<CheckPointObject>(), "effectPrefab", Prefabs.Create("Effect"));
            var point = new GameObject("SpawnPoint");
            point.SetActive(false);
            point.transform.position = new Vector3(0f, 0f, 10f);
            Serialized.Set(point.AddComponent<CheckPointSpawnPoint>(), "prefab", prefab.GetComponent<CheckPointObject>());
            new GameObject("SceneContext").AddComponent<SceneContext>();
            point.SetActive(true);

            var condition = StartMission<MissionReachCheckPointUpdater>(container, new MissionReachCheckPoint(new StageMissionExcelRow { id = "Reach", area = 1, missionType = "AreaMission", parameters = "Wave:0" }));
            var checkPoint = point.GetComponentInChildren<CheckPointObject>();
            Frames(1);
            Assert.False(condition.IsDone.Value);
            var player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<CapsuleCollider>();
            player.AddComponent<Rigidbody>().isKinematic = true;
            player.transform.position = checkPoint.transform.position;
            Frames(5);

            Assert.True(condition.IsDone.Value && condition.IsSucceed.Value);
            Assert.Equal(new[] { "Reach" }, finished);
            Assert.True(checkPoint == null);
        }

        [Fact]
        public void AMissionFailsWhenItsTimeRunsOutAndANoDamageMissionWhenAPlayerIsHurtWhilePlaying()
        {
            var finished = new List<string>();
            var container = BootStage(finished);
            var gameState = container.Resolve<IGameStateSetter>();
            var timed = StartMission<MissionDefeatAllEnemyUpdater>(container, DefeatAllMission("Timed", "Time:1"));
            var noDamage = StartMission<MissionDefeatAllEnemyUpdater>(container, DefeatAllMission("NoDamage", noDamage: true));
            var damage = container.Resolve<IPlayerDamageEventTrigger>();

            // Outside Playing a hit counts for nothing and no time passes.
            damage.Notify(null);
            Frames(90);
            Assert.Empty(finished);
            gameState.SetState(GameState.Playing);
            damage.Notify(null);
            Assert.Equal(new[] { "NoDamage" }, finished);
            Assert.True(noDamage.IsDone.Value && !noDamage.IsSucceed.Value);
            Assert.False(timed.IsDone.Value);
            Frames(50);
            Assert.False(timed.IsDone.Value);
            Frames(15);
            Assert.True(timed.IsDone.Value && !timed.IsSucceed.Value);
            Assert.Equal(new[] { "NoDamage", "Timed" }, finished);
        }

        [Fact]
        public void EachClearOpensTheNextStageAndTheLastStageOfAWorldOpensTheNextWorld()
        {
            var container = BootProject();
            Wiring.NewGame(container);
            var progress = container.Resolve<IGameProgressHolder>();

            Clear(container, 1, 1);
            Assert.Equal((1, 2), Progress(container));
            Clear(container, 1, 2);
            Assert.Equal((1, 3), Progress(container));
            Assert.False(progress.IsStageUnlocked(2, 1));
            Clear(container, 1, 3);
            Assert.Equal((2, 1), Progress(container));
            Assert.True(progress.IsStageUnlocked(1, 3) && progress.IsStageUnlocked(2, 1));
            Assert.False(progress.IsStageUnlocked(2, 2));
        }

        [Fact]
        public void ProgressStaysWhileItsStageIsNotClearedAndAtTheLastStageOfTheLastWorld()
        {
            var container = BootProject();
            Wiring.NewGame(container);
            var progress = container.Resolve<IGameProgressSetter>();

            // A replayed earlier stage leaves the progress stage uncleared, so progress stays.
            progress.SetProgress(1, 2);
            Clear(container, 1, 1);
            Assert.Equal((1, 2), Progress(container));
            progress.SetProgress(2, 3);
            Clear(container, 2, 3);
            Assert.Equal((2, 3), Progress(container));
        }

        [Fact]
        public void ALoadedGameWhoseProgressStageIsClearedMovesOnWithItsMapUnlocksAndANewGameLocksTheMapAgain()
        {
            var container = BootProject();
            var saveLoadEvent = Wiring.NewGame(container);
            var map = container.Resolve<IStageSelectMapUnlockConditionRepository>();
            container.Resolve<IGameProgressSetter>().SetProgress(1, 3);
            container.Resolve<IStageConditionRepository>().GetCondition(1, 3).SetClearCount(1);
            // As StageSelectMapSequencer.UnlockPanels marks the panels the progress has reached.
            for (var stage = 1; stage <= 3; stage++)
            {
                map.GetUnlockCondition(1, stage).SetIsUnlocked(true);
            }
            GameSaveResult saved = null;
            saveLoadEvent.OnSavedataSaved.Subscribe(result => saved = result);
            saveLoadEvent.SetSaveFileNumber(0);
            Assert.True(saveLoadEvent.Save());
            Wiring.RunUntil(() => saved != null && !saveLoadEvent.Busying);
            Assert.True(saved.Success);

            // Play goes on after the save, then the slot is loaded again.
            container.Resolve<IGameProgressSetter>().SetProgress(1, 1);
            GameLoadResult loaded = null;
            saveLoadEvent.OnSavedataLoaded.Subscribe(result => loaded = result);
            Assert.True(saveLoadEvent.Load());
            Wiring.RunUntil(() => loaded != null);

            Assert.True(loaded.Success);
            Assert.Equal((2, 1), Progress(container));
            Assert.True(map.GetUnlockCondition(1, 3).IsUnlocked);

            // A new game in the same run leaves nothing of the loaded map open.
            saveLoadEvent.NewGame();
            Assert.Equal((1, 1), Progress(container));
            Assert.False(map.GetUnlockCondition(1, 1).IsUnlocked);
        }

        [Fact]
        public void AShopAbilityBoughtWithAllTheCoinsIsOwnedAndEquippedInASlotGivesItsPower()
        {
            var container = BootProject();
            Wiring.NewGame(container);
            container.Resolve<IGameProgressSetter>().SetProgress(2, 1);
            var status = container.Resolve<IStatusModelSetter>();
            var item = ItemID.Ability_LifeUp_02;
            Assert.True(status.IsLockedItem(item) == false && !status.ItemConditionRepository.HasItem(item));

            // What StatusModel.Unlock does once the player says yes.
            var price = status.ShopItemRepository.GetPrice(item);
            Assert.Equal(StartCoins, price);
            Assert.True(container.Resolve<IItemPurchaser>().TryPurchase(item, price));
            Assert.Equal(0, status.SushiCoinHolder.Count.Value);
            Assert.True(status.ItemConditionRepository.HasItem(item));
            Assert.Equal(price, container.Resolve<ISaveDataHolder>().GameSave.TotalNumberOfCoinsUsed);

            // What AbilityListMenuPresenter does on submit of an owned ability into a chosen slot.
            var slot = status.PlayerAbilitySlotList.GetAbilitySlot(0);
            Assert.True(status.IsSelectableAbility(0, 1, item));
            slot.SetAbility(1, (AbilityItemData)status.ItemDataRepository.GetItemData(item));
            Assert.True(status.HasAbility(0, item));
            Assert.Equal(2, slot.GetPlayerAbilityParameters().Hp);
        }

        [Fact]
        public void TooFewCoinsRefuseAPurchaseAndAShopItemIsLockedUntilItsWorldUnlessAlreadyOwned()
        {
            var container = BootProject();
            Wiring.NewGame(container);
            var status = container.Resolve<IStatusModelSetter>();
            var item = ItemID.Ability_LifeUp_03;

            Assert.True(status.IsLockedItem(item));
            // Owned from the start, so never locked, though the shop sells it only from world 2.
            Assert.False(status.IsLockedItem(ItemID.Ability_LifeUp_01));
            container.Resolve<IGameProgressSetter>().SetProgress(3, 1);
            Assert.False(status.IsLockedItem(item));

            Assert.False(container.Resolve<IItemPurchaser>().TryPurchase(item, status.ShopItemRepository.GetPrice(item)));
            Assert.Equal(StartCoins, status.SushiCoinHolder.Count.Value);
            Assert.False(status.ItemConditionRepository.HasItem(item));
            Assert.Equal(0, container.Resolve<ISaveDataHolder>().GameSave.TotalNumberOfCoinsUsed);
        }

        [Fact]
        public void OnlyOneAbilityOfAKindFitsTheSlotsAndASwapWithAnEmptySlotMovesIt()
        {
            var container = BootProject();
            Wiring.NewGame(container);
            var status = container.Resolve<IStatusModelSetter>();
            var slot = status.PlayerAbilitySlotList.GetAbilitySlot(0);
            slot.SetAbility(0, (AbilityItemData)status.ItemDataRepository.GetItemData(ItemID.Ability_LifeUp_01));

            // Another of the same kind may only replace it in its own slot; another kind goes anywhere.
            Assert.False(status.IsSelectableAbility(0, 1, ItemID.Ability_LifeUp_02));
            Assert.True(status.IsSelectableAbility(0, 0, ItemID.Ability_LifeUp_02));
            Assert.True(status.IsSelectableAbility(0, 1, ItemID.Ability_KickPowerUp_01));

            status.SwapAbilitySlot(0, 2, 0);
            Assert.Null(slot.Slots[0]);
            Assert.Equal(ItemID.Ability_LifeUp_01, slot.Slots[2].ID);
            Assert.Equal(1, slot.GetPlayerAbilityParameters().Hp);
        }
    }
}
