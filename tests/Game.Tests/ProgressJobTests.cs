/*
 * Runs the game's progress, mission, save and shop rules under xUnit, on either the full project
 * context built by the inherited scene helpers or a smaller container bound by hand. The mission
 * tests share PlayWithMissions, which writes a one-stage structure into the shared stage list,
 * sets Hard difficulty, starts stage 1-1 and records the ids of finished missions. ShootTwice then
 * drives the pad's trigger. The progress tests go through Clear, which adds to a stage's clear
 * count before asking the updater to recompute, and they read the result as a (world, stage) tuple
 * through Progress. The shop and slot tests use BootProject instead, whose item, price and
 * start-coin data are written into serialized and private fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Missions and a clear's progress on a stage started as the game starts it, driven by the pad's player; the
    /// progress rules on the project context the host makes; the shop and slot rules through the program's classes
    /// bound as its installers bind them.
    /// </summary>
    public class ProgressJobTests : SceneTest
    {
        /// <summary>
        /// The coins a new game starts with, through BootProject's save start setting; the shop
        /// test checks that a refused purchase leaves exactly this count.
        /// </summary>
        private const int StartCoins = 500;
        /// <summary>
        /// One area per stage, in two worlds of three stages each; PlayWithMissions writes each
        /// test's stage structure into this same object, which Game's project context is built
        /// with.
        /// </summary>
        private readonly StageListData stageList = StageList(1);
        /// <summary>
        /// Made on the first use of Game and reused after that; xUnit builds a new test class
        /// instance for each test, so each test gets its own container.
        /// </summary>
        private DiContainer project;

        // The project context as the host makes it, for the in-stage jobs and the progress rules (the shop's rules bind their own,
        // with the map scene's status model).
        private DiContainer Game => project ??= Project(stageList);

        /// <summary>
        /// Binds the given asset, or a blank instance of T when none is passed, as a single
        /// instance under its interfaces and its own type.
        /// </summary>
        private static void BindAsset<T>(DiContainer container, T asset = null) where T : ScriptableObject
        {
            container.BindInterfacesAndSelfTo<T>().FromInstance(asset ?? ScriptableObject.CreateInstance<T>()).AsSingle().NonLazy();
        }

        private static AbilityItemData Ability(ItemID id, string type, string parameters)
        {
            // The row's id is the enum member's name, so the ability's id string matches its
            // ItemID.
            return new AbilityItemData(id, new AbilityItemExcelRow { id = id.ToString(), abilityType = type, parameters = parameters });
        }

        // ProjectInstaller's progress, item, shop and save bindings, and the status model of the map scene.
        private static DiContainer BootProject()
        {
            var stageListData = ScriptableObject.CreateInstance<StageListData>();
            // The same layout as StageList: the last world is 2, with three stages per world.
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
            // The same ability objects go into the general item list, converted to the ItemData
            // array it holds, and into the ability list.
            Serialized.Set(itemListData, "items", Array.ConvertAll(abilities, ability => (ItemData)ability));
            Serialized.Set(itemListData, "abilityItems", abilities);
            var itemConditionSettings = ScriptableObject.CreateInstance<ItemConditionSettings>();
            // A new game counts these two as owned; the shop test relies on LifeUp_01 being owned.
            Serialized.Set(itemConditionSettings, "defaultObtainedItems", new[] { ItemID.Ability_LifeUp_01, ItemID.Ability_KickPowerUp_01 });
            var shopItemListData = ScriptableObject.CreateInstance<ShopItemListData>();
            // The shop test finds LifeUp_03, entered here with 3, locked at a new game's world 1
            // and open once progress reaches world 3.
            Serialized.Set(shopItemListData, "shopItems", new[]
            {
                new ShopItemUnlockData(ItemID.Ability_LifeUp_01, 2),
                new ShopItemUnlockData(ItemID.Ability_LifeUp_03, 3),
            });
            var coinMasterData = ScriptableObject.CreateInstance<CoinMasterData>();
            // priceData and its element type PriceData are not public, so the list is reached by
            // reflection and the entry is made with Activator.
            var prices = (IList)typeof(CoinMasterData).GetField("priceData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(coinMasterData);
            var priceType = typeof(CoinMasterData).GetNestedType("PriceData", BindingFlags.NonPublic);
            // An ability price of 800, which is more than the 500 StartCoins.
            prices.Add(Activator.CreateInstance(priceType, 3, ItemType.Ability, 800));
            var startSetting = ScriptableObject.CreateInstance<GameSaveDataStartSetting>();
            Serialized.Set(startSetting, "sushiCoinCount", StartCoins);
            var screenService = Wiring.ScreenServicePrefab();
            var systemOptionPrefab = Wiring.SystemOptionPrefab();
            // Made in the scene before the context is built, outside any binding.
            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();

            // Every binding is NonLazy, so Zenject builds each single instance while the context
            // installs, not on first resolve; a constructor that throws fails the boot here.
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
                // BindInterfacesTo exposes these settings only through their interfaces and not
                // their concrete type; the tutorial, start and voice settings below are bound the
                // same way.
                container.BindInterfacesTo<ItemConditionSettings>().FromInstance(itemConditionSettings).AsSingle().NonLazy();
                container.BindInterfacesTo<TutorialConditionSettings>().FromInstance(ScriptableObject.CreateInstance<TutorialConditionSettings>()).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<HiddenTomConditionRepository>().AsSingle().NonLazy();
                container.BindInterfacesTo<GameSaveDataStartSetting>().FromInstance(startSetting).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SaveDataHolder>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SaveLoadEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<AchievementService>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<ScreenService>().FromComponentInNewPrefab(screenService).AsSingle().NonLazy();
                container.BindInterfacesTo<VoiceLocalizeSettings>().AsSingle().NonLazy();

                // These keys and master data stay blank; only their presence in the container is
                // provided.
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
                // The shop and slot tests resolve this through IStatusModelSetter and reach the
                // repositories, coin holder and slot lists through its properties.
                container.BindInterfacesAndSelfTo<StatusModel>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<EquipmentPreviewGenerator>().AsSingle().NonLazy();
            });
        }

        // What ResultModel.SaveStageCondition does to progress after a clear.
        private static void Clear(DiContainer container, int world, int stage)
        {
            // Update runs after the count is added so that it sees this clear; the replay test
            // shows that progress moves only when the progress stage itself is cleared.
            container.Resolve<IStageConditionRepository>().GetCondition(world, stage).AddClearCount();
            container.Resolve<IGameProgressUpdater>().Update();
        }

        private static (int, int) Progress(DiContainer container)
        {
            var progress = container.Resolve<IGameProgressHolder>().Progress;
            // A tuple, so tests can compare the result with values such as (1, 2) and use !=
            // inside RunUntil.
            return (progress.World, progress.Stage);
        }

        private static MissionData DefeatAllMission(string id, string parameters = null, bool noDamage = false)
        {
            // Area 1, active from the start; parameters such as "Time:1" and the no-damage flag
            // pass straight into the row.
            return new MissionDefeatAllEnemy(new StageMissionExcelRow { id = id, area = 1, missionType = "AreaMission", parameters = parameters, isNoDamageMission = noDamage, isActiveOnStart = true });
        }

        // Stage 1-1 with the given area-1 missions, started as the game does (on Hard, where two ice hits kill an enemy before it
        // freezes), area 1 holding what the job places there; the missions that finish go to the list.
        private Player PlayWithMissions(List<string> finished, bool bossArea, Action<Scene> holds, params MissionData[] missions)
        {
            var structure = new StageStructure(1, 1);
            structure.SetMissionDatas(missions);
            // Replaces the stage list's structures with this one stage before PlayStage loads it,
            // so only the given missions exist.
            Serialized.Set(stageList, "stageStructureDatas", new[] { structure });
            // Set on the project before the stage starts, so the stage is played on Hard.
            Game.Resolve<ISystemOptionSettings>().SetDifficulty(DifficultyType.Hard);
            // The score settings carry an empty array of specific enemy defeat scores.
            var player = PlayStage(Game, stageList, ActorJobTests.Nick(), bossArea, holds, ActorJobTests.NoMelting(), Make<StageScoreSettings>(("specificEnemyDefeatScores", new EnemyDefeatScore[0])));
            // stage is the StageCommon container that PlayStage waited for; each finished
            // mission's id is appended in the order the event reports it.
            stage.Resolve<IMissionEvent>().OnFinished.Subscribe(mission => finished.Add(mission.ID));
            return player;
        }

        private static void ShootTwice()
        {
            // Each shot presses the right trigger and then lets 30 frames run.
            for (var hit = 0; hit < 2; hit++)
            {
                ActorJobTests.Press(Gamepad.current.rightTrigger, 2);
                Frames(30);
            }
        }

        // The area's mission to defeat every enemy, shown in the mission view, succeeds when the player shoots the enemy ahead dead.
        [Fact]
        public void AnAreaMissionToDefeatAllEnemiesSucceedsWhenThePlayerShootsTheEnemyDead()
        {
            var finished = new List<string>();
            PlayWithMissions(finished, false, scene => ActorJobTests.EnemyIn(scene, new Vector3(0f, 0.5f, 6f)), DefeatAllMission("DefeatAll"));
            var condition = stage.Resolve<MissionConditionRepository>().GetCondition("DefeatAll");
            // The mission is not done before any shot.
            Assert.False(condition.IsDone.Value);
            // The mission view shows the mission while it runs, its line struck through once it has succeeded.
            var view = UnityEngine.Object.FindObjectOfType<MissionPageView>();
            // Waits, with a limit of 30, until the view shows an active node.
            Wiring.RunUntil(() => view.ActiveMissionNodesCount() > 0, 30);
            // Assert.Single also fails if the view holds more than one node.
            var node = (MissionNode)Assert.Single(view.MissonNodes);
            var line = node.transform.Find("closeLine").GetComponent<UnityEngine.UI.Image>();
            // The close line starts disabled; its being enabled after the shots is what shows
            // success in the view.
            Assert.True(node.gameObject.activeInHierarchy && node.MissionData.ID == "DefeatAll" && !line.enabled);

            ShootTwice();

            Assert.True(line.enabled);
            Assert.True(condition.IsDone.Value && condition.IsSucceed.Value);
            Assert.Equal(new[] { "DefeatAll" }, finished);
        }

        // The area's mission to get 100 points succeeds on the player's first scoring in play, the enemy ahead shot dead.
        [Fact]
        public void AFixedScoreMissionSucceedsOnThePlayersFirstScoringInPlay()
        {
            var finished = new List<string>();
            PlayWithMissions(finished, false, scene => ActorJobTests.EnemyIn(scene, new Vector3(0f, 0.5f, 6f)),
                new MissionGetFixedScore(new StageMissionExcelRow { id = "Score", area = 1, missionType = "AreaMission", parameters = "Score:100", isActiveOnStart = true }));
            var condition = stage.Resolve<MissionConditionRepository>().GetCondition("Score");
            Assert.False(condition.IsDone.Value);

            ShootTwice();

            // After the kill the total score is exactly 100, which meets the mission's Score:100.
            Assert.Equal(100, stage.Resolve<IStageScore>().TotalScore.Value);
            Assert.True(condition.IsDone.Value && condition.IsSucceed.Value);
            Assert.Equal(new[] { "Score" }, finished);
        }

        // The area's check point spawns with its mission's wave; the player walks onto it.
        [Fact]
        public void AReachCheckPointMissionSpawnsItsWavesCheckPointAndSucceedsWhenThePlayerWalksOntoIt()
        {
            var finished = new List<string>();
            // The area's spawn point of wave 0; its check point prefab carries ZenAutoInjecter and its trigger on a kinematic body.
            var prefab = Prefabs.Create("CheckPoint", typeof(ZenAutoInjecter), typeof(Rigidbody), typeof(SphereCollider), typeof(TriggerEventObserver), typeof(CheckPointObject));
            prefab.GetComponent<Rigidbody>().isKinematic = true;
            prefab.GetComponent<SphereCollider>().isTrigger = true;
            Set(prefab.GetComponent<CheckPointObject>(), ("triggerEvent", prefab.GetComponent<TriggerEventObserver>()), ("effectPrefab", Prefabs.Create("Effect")));
            var point = new GameObject("SpawnPoint");
            // Inactive until PlayStage's later hook wakes it, once the area's context exists.
            point.SetActive(false);
            // Three ahead of the start point, on the path the stick below walks.
            point.transform.position = new Vector3(0f, 0f, 3f);
            Set(point.AddComponent<CheckPointSpawnPoint>(), ("prefab", prefab.GetComponent<CheckPointObject>()));
            AreaObjects.Add(point);
            // The holds move the spawn point into the loaded area scene.
            PlayWithMissions(finished, false, scene => InScene(scene, point), new MissionReachCheckPoint(new StageMissionExcelRow { id = "Reach", area = 1, missionType = "AreaMission", parameters = "Wave:0", isActiveOnStart = true }));
            var condition = stage.Resolve<MissionConditionRepository>().GetCondition("Reach");
            // Looked up once the stage plays, when the check point has already spawned under the
            // point.
            var checkPoint = point.GetComponentInChildren<CheckPointObject>();
            Assert.False(condition.IsDone.Value);

            // Holds the stick fully forward until the mission is done, with a limit of 120, then
            // releases it so the player stops.
            Gamepad.current.leftStick.StandInSet(new Vector2(0f, 1f));
            Wiring.RunUntil(() => condition.IsDone.Value, 120);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);

            Assert.True(condition.IsSucceed.Value);
            Assert.Equal(new[] { "Reach" }, finished);
            // Unity's == treats a destroyed object as null, so this asserts that the check point
            // was removed once reached.
            Assert.True(checkPoint == null);
        }

        // An enemy's hit on the player fails the no-damage mission at once; the timed one fails when its second runs out.
        [Fact]
        public void ANoDamageMissionFailsOnAnEnemysHitInPlayAndATimedMissionWhenItsTimeRunsOut()
        {
            var finished = new List<string>();
            // The enemy stands 2 behind the player, facing his back.
            PlayWithMissions(finished, false, scene => ActorJobTests.EnemyIn(scene, new Vector3(0f, 0.5f, -2f)), DefeatAllMission("Timed", "Time:1"), DefeatAllMission("NoDamage", noDamage: true));
            var conditions = stage.Resolve<MissionConditionRepository>();

            // Waits, with a limit of 30, for the first finish; by then only the no-damage mission
            // may have finished.
            Wiring.RunUntil(() => finished.Count > 0, 30);
            Assert.Equal(new[] { "NoDamage" }, finished);
            Assert.True(conditions.GetCondition("NoDamage").IsDone.Value && !conditions.GetCondition("NoDamage").IsSucceed.Value);
            // After 50 frames the timed mission still runs; after 15 more it has failed, so its
            // one second ends between these two checks.
            Frames(50);
            Assert.False(conditions.GetCondition("Timed").IsDone.Value);
            Frames(15);
            Assert.True(conditions.GetCondition("Timed").IsDone.Value && !conditions.GetCondition("Timed").IsSucceed.Value);
            // The order of finishing as the subscription recorded it: the hit came first, then the
            // timeout.
            Assert.Equal(new[] { "NoDamage", "Timed" }, finished);
        }

        // The boss area's only enemy shot dead clears stage 1-1; the result opens stage 1-2.
        [Fact]
        public void AClearOfTheProgressStageOpensTheNextStage()
        {
            // Starts a new game at 1-1 with 1-2 locked; going through Game also sets the project
            // field used below.
            Wiring.NewGame(Game);
            BgmPlayer();
            // A boss area with one enemy ahead and no missions.
            PlayWithMissions(new List<string>(), true, scene => ActorJobTests.EnemyIn(scene, new Vector3(0f, 0.5f, 6f)));
            Assert.False(project.Resolve<IGameProgressHolder>().IsStageUnlocked(1, 2));

            ShootTwice();
            // Waits, with a limit of 600, for the clear to move progress off 1-1.
            Wiring.RunUntil(() => Progress(project) != (1, 1), 600);

            Assert.Equal((1, 2), Progress(project));
            Assert.True(project.Resolve<IGameProgressHolder>().IsStageUnlocked(1, 2));
        }

        [Fact]
        public void EachClearOpensTheNextStageAndTheLastStageOfAWorldOpensTheNextWorld()
        {
            var container = Game;
            Wiring.NewGame(container);
            var progress = container.Resolve<IGameProgressHolder>();

            Clear(container, 1, 1);
            Assert.Equal((1, 2), Progress(container));
            Clear(container, 1, 2);
            Assert.Equal((1, 3), Progress(container));
            Assert.False(progress.IsStageUnlocked(2, 1));
            // Stage 3 is the last of world 1 (three stages per world), so its clear opens world 2
            // stage 1 and leaves 2-2 locked.
            Clear(container, 1, 3);
            Assert.Equal((2, 1), Progress(container));
            Assert.True(progress.IsStageUnlocked(1, 3) && progress.IsStageUnlocked(2, 1));
            Assert.False(progress.IsStageUnlocked(2, 2));
        }

        [Fact]
        public void ProgressStaysWhileItsStageIsNotClearedAndAtTheLastStageOfTheLastWorld()
        {
            var container = Game;
            Wiring.NewGame(container);
            var progress = container.Resolve<IGameProgressSetter>();

            // A replayed earlier stage leaves the progress stage uncleared, so progress stays.
            progress.SetProgress(1, 2);
            // 1-1 is not the progress stage 1-2, so clearing it does not move progress.
            Clear(container, 1, 1);
            Assert.Equal((1, 2), Progress(container));
            progress.SetProgress(2, 3);
            // 2-3 is the last stage of the last world (lastWorld 2, three stages), so progress has
            // nowhere to move.
            Clear(container, 2, 3);
            Assert.Equal((2, 3), Progress(container));
        }

        [Fact]
        public void ALoadedGameWhoseProgressStageIsClearedMovesOnWithItsMapUnlocksAndANewGameLocksTheMapAgain()
        {
            var container = Game;
            // NewGame hands back the save and load event used for slot 0 below.
            var saveLoadEvent = Wiring.NewGame(container);
            var map = container.Resolve<IStageSelectMapUnlockConditionRepository>();
            container.Resolve<IGameProgressSetter>().SetProgress(1, 3);
            // The clear count is set without Update, so progress stays at 1-3 in what is saved.
            container.Resolve<IStageConditionRepository>().GetCondition(1, 3).SetClearCount(1);
            // As StageSelectMapSequencer.UnlockPanels marks the panels the progress has reached.
            for (var stage = 1; stage <= 3; stage++)
            {
                map.GetUnlockCondition(1, stage).SetIsUnlocked(true);
            }
            GameSaveResult saved = null;
            saveLoadEvent.OnSavedataSaved.Subscribe(result => saved = result);
            saveLoadEvent.SetSaveFileNumber(0);
            // Save only reports that saving started; the result arrives through OnSavedataSaved,
            // so the wait also needs Busying to be off before the load.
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
            // The loaded progress was 1-3 with 1-3 cleared, so it moves on to world 2's first
            // stage.
            Assert.Equal((2, 1), Progress(container));
            // The map's unlock marks come back with the saved data.
            Assert.True(map.GetUnlockCondition(1, 3).IsUnlocked);

            // A new game in the same run leaves nothing of the loaded map open.
            saveLoadEvent.NewGame();
            Assert.Equal((1, 1), Progress(container));
            Assert.False(map.GetUnlockCondition(1, 1).IsUnlocked);
        }

        [Fact]
        public void TooFewCoinsRefuseAPurchaseAndAShopItemIsLockedUntilItsWorldUnlessAlreadyOwned()
        {
            var container = BootProject();
            Wiring.NewGame(container);
            var status = container.Resolve<IStatusModelSetter>();
            var item = ItemID.Ability_LifeUp_03;

            // A new game is at world 1, below LifeUp_03's shop entry of 3.
            Assert.True(status.IsLockedItem(item));
            // Owned from the start, so never locked, though the shop sells it only from world 2.
            Assert.False(status.IsLockedItem(ItemID.Ability_LifeUp_01));
            // World 3 reaches that entry, so the item unlocks.
            container.Resolve<IGameProgressSetter>().SetProgress(3, 1);
            Assert.False(status.IsLockedItem(item));

            // The price is read from the shop's repository and passed as the purchase price.
            Assert.False(container.Resolve<IItemPurchaser>().TryPurchase(item, status.ShopItemRepository.GetPrice(item)));
            // A refused purchase leaves the coins, the ownership and the total of coins used as
            // they were.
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
            // GetItemData returns ItemData; the cast holds because LifeUp_01 is one of
            // BootProject's abilities.
            slot.SetAbility(0, (AbilityItemData)status.ItemDataRepository.GetItemData(ItemID.Ability_LifeUp_01));

            // Another of the same kind may only replace it in its own slot; another kind goes anywhere.
            Assert.False(status.IsSelectableAbility(0, 1, ItemID.Ability_LifeUp_02));
            Assert.True(status.IsSelectableAbility(0, 0, ItemID.Ability_LifeUp_02));
            Assert.True(status.IsSelectableAbility(0, 1, ItemID.Ability_KickPowerUp_01));

            // The swap with the empty slot 2 leaves slot 0 empty and puts LifeUp_01 in slot 2.
            status.SwapAbilitySlot(0, 2, 0);
            Assert.Null(slot.Slots[0]);
            Assert.Equal(ItemID.Ability_LifeUp_01, slot.Slots[2].ID);
            // Hp 1 comes from the moved ability's "HP:1" parameters, so the parameters follow the
            // ability to its new slot.
            Assert.Equal(1, slot.GetPlayerAbilityParameters().Hp);
        }
    }
}
