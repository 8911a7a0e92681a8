using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Gardador.SBW.Host;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// In-stage jobs under the project context the host builds and a stage context bound as the stage installers bind these paths.
    /// </summary>
    public class StageJobTests : EngineTest
    {
        private readonly DiContainer project;
        private readonly StageListData stageList = ScriptableObject.CreateInstance<StageListData>();
        private readonly InGameKeyData inGameKeys = ScriptableObject.CreateInstance<InGameKeyData>();
        private readonly MissionKeyData missionKeys = ScriptableObject.CreateInstance<MissionKeyData>();
        private readonly ComboCounterKeyData comboKeys = ScriptableObject.CreateInstance<ComboCounterKeyData>();
        private readonly ScoreKeyData scoreKeys = ScriptableObject.CreateInstance<ScoreKeyData>();
        private DiContainer stage;
        private GameObject player;
        private readonly List<GameObject> pages = new List<GameObject>();

        public StageJobTests()
        {
            Boot.BuildProjectContext(Wiring.InputActions);
            project = ProjectContext.Instance.Container;
        }

        // The stage's bindings on these paths, in the lines of IngameProductionEnvironment, IngameSettingsInstaller,
        // IngameUIInstaller and IngamePlayerInstaller; collaborators these paths never reach are bound empty.
        private sealed class StageInstaller : MonoInstaller
        {
            public StageJobTests Test;

            private void Single<T>() => Container.BindInterfacesAndSelfTo<T>().AsSingle().NonLazy();

            private void Empty<T>() => Container.Bind<T>().FromInstance(default);

            private void Asset<T>(T asset) => Container.BindInterfacesAndSelfTo<T>().FromInstance(asset).AsSingle().NonLazy();

            public override void InstallBindings()
            {
                var settings = new PlayerSettings(ScriptableObject.CreateInstance<PlayerSettingsRaw>());
                Asset(Test.stageList); Asset(settings); Asset(ScriptableObject.CreateInstance<PortalSettings>());
                Single<CurrentArea>(); Single<PortalDataRepository>(); Single<SharedPlayerFieldItemInventory>(); Single<GameStateModel>();
                Single<PlayerList>(); Single<PlayerDamageEvent>(); Single<StageStartEvent>(); Single<StageContinueEvent>();
                Single<AreaSequenceEvent>(); Single<DefeatEnemyEvent>(); Single<PortalConditionUpdater>(); Single<PortalConditionRepository>();
                Single<PortalUnlocker>(); Single<PortalEvent>(); Single<PortalList>(); Single<CurrentAreaObject>(); Single<InGameTutorialEvent>();
                Single<FieldItemPickUpEvent>(); Single<DeathPenaltySpawnTimer>(); Single<IngameTutorialActionEvent>(); Single<IngameHiddenTomCondition>();
                Single<MissionConditionRepository>(); Single<MissionEvent>(); Single<StageSuccessEvent>(); Single<PortalOpenMessageModel>();
                Asset(ScriptableObject.CreateInstance<PortalOpenMessageData>());
                var keys = ScriptableObject.CreateInstance<MainContainerKeyData>();
                Serialized.Set(keys, "mainPageContainerKey", "Main");
                Asset(keys);
                Asset(Test.inGameKeys); Asset(ScriptableObject.CreateInstance<OptionKeyData>());
                Asset(ScriptableObject.CreateInstance<OptionButtonsData>()); Asset(ScriptableObject.CreateInstance<SoundOptionButtonsData>());
                Asset(Test.comboKeys); Asset(Test.scoreKeys);
                Asset(ScriptableObject.CreateInstance<TutorialKeyData>()); Asset(Test.missionKeys);
                Asset(ScriptableObject.CreateInstance<StageMapMasterData>()); Asset(ScriptableObject.CreateInstance<YesNoDialogUIKeyData>());
                Single<InGameModel>(); Single<OptionModel>(); Single<InGameOptionModel>(); Single<InGameStageSelectMapModel>(); Single<TutorialModel>(); Single<StageMapModel>();
                Empty<IResultModel>(); Empty<IGameOverModel>(); Empty<IInGameMissionGuidMessageEvent>();
                Empty<IMissionModelSetter>(); Empty<IIngamePopUpTextSpawner>(); Empty<IFieldItemSpawner>(); Empty<IEnemySpawner>(); Empty<IPlayerCamera>();
                // The scene's Player needs its character model prefabs; nothing on these paths reads it.
                Empty<IPlayer>();

                var parameters = new PlayerParameters(settings, DifficultyType.Easy);
                Asset(parameters); Asset(new PlayerCondition(settings, parameters)); Asset(Test.player.GetComponent<PlayerGamingInput>());
                Single<PlayerFieldItemInventory>(); Single<PlayerBuffCondition>(); Single<PlayerItemEffectApplyer>(); Single<PlayerHealEvent>();
            }
        }

        // The stage scene: the area object, the player with a pad joined as player 1, the main page container and the start
        // pushing the in-stage page, then the SceneContext, whose Awake injects the scene's objects; the objects wake after,
        // as the area scene loads.
        private void StartStage(bool bossArea = false, params GameObject[] sceneObjects)
        {
            project.Resolve<SelectedStageModel>().SelectedStage(1, 1);
            var area = Inactive("Area");
            Serialized.Set(area.AddComponent<AreaObject>(), "astarPath", area.AddComponent<AstarPath>());
            Serialized.Set(area.GetComponent<AreaObject>(), "isBossArea", bossArea);
            player = Inactive("Player");
            var raw = player.AddComponent<PlayerGamingInputRaw>();
            Serialized.Set(player.AddComponent<PlayerGamingInput>(), "inputRaw", raw);
            Serialized.Set(player.AddComponent<PlayerItemPicker>(), "popUpTextSettings", ScriptableObject.CreateInstance<ItemPopUpTextSettings>());
            player.AddComponent<PlayerMenuOpenTrigger>();
            // The body the physics step finds the player by: its character capsule on a kinematic Rigidbody.
            player.AddComponent<CapsuleCollider>();
            player.AddComponent<Rigidbody>().isKinematic = true;
            new GameObject("Main").AddComponent<PageContainer>().AssetLoader = new PrefabLoader(pages);
            Wiring.InGameStart(pages, "Main", inGameKeys, missionKeys, comboKeys, scoreKeys);
            var context = new GameObject("SceneContext");
            context.AddComponent<StageInstaller>().Test = this;
            stage = context.AddComponent<SceneContext>().Container;
            // As Player.Initialize does with the input the pad joined.
            var assigner = project.Resolve<PcPlayerInputAssigner>();
            Assert.True(assigner.TryRegisterDevice(Gamepad.current));
            raw.SetInput(assigner.GetFirstAssignedInput().Input);
            // As Player.Reset does at the area's start.
            raw.PlayerInput.SwitchCurrentActionMap(PlayerGamingInputRaw.GamingMapName);
            stage.Resolve<PlayerCondition>().ResetHealth();
            stage.Resolve<CurrentArea>().SetArea(1);
            area.SetActive(true);
            player.SetActive(true);
            Array.ForEach(sceneObjects, each => each.SetActive(true));
            Frames(1);
        }

        private T Stage<T>() => stage.Resolve<T>();

        private static GameObject Inactive(string name)
        {
            var gameObject = new GameObject(name);
            gameObject.SetActive(false);
            return gameObject;
        }

        // A field item as FieldItemFactory.CreateItem makes it: its object with the pick-up trigger, its container from the item data.
        private static FieldItemObject Item(FieldItemData data, params ItemData[] contents)
        {
            var item = new GameObject("Item") { tag = "Item" };
            item.transform.position = new Vector3(0f, 0f, 10f);
            var trigger = item.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            var fieldItem = contents.Length > 0 ? item.AddComponent<PresentBoxGold>() : item.AddComponent<FieldItemObject>();
            Serialized.Set(fieldItem, "getTrigger", trigger);
            fieldItem.CreateContainer(data);
            foreach (ItemData content in contents)
            {
                ((PresentBox)fieldItem).AddItem(content);
            }
            return fieldItem;
        }

        // The other is carried onto the receiver and frames run until a physics step has passed, which sends OnTriggerEnter.
        private static void Touch(Component receiver, Component other)
        {
            other.transform.position = receiver.transform.position;
            var lastStep = Time.fixedTime;
            for (var frame = 0; frame < 10 && Time.fixedTime == lastStep; frame++)
            {
                Frames(1);
            }
        }

        private static FieldItemData Key() => new FieldItemData(ItemID.Key_PortalKey_Circle, FieldItemType.Key, 0);

        private static void Press(Func<Gamepad, UnityEngine.InputSystem.Controls.ButtonControl> button)
        {
            button(Gamepad.current).StandInPress();
            Frames(1);
            button(Gamepad.current).StandInRelease();
            Frames(1);
        }

        // J16
        [Fact]
        public void ASpeedPowerUpThePlayerTouchesIsTakenAndSpeedsHimUpForItsTimeCountedOnlyInPlay()
        {
            StartStage();
            var picked = new List<ItemID>();
            Stage<IFieldItemPickUpEvent>().OnTriggered.Subscribe(picked.Add);
            var item = Item(new FieldItemMoveSpeedUp(new FieldItemExcelRow { parameters = "Time:0.5\nMoveSpeedMultiplier:1.5" }));

            Touch(player.GetComponent<PlayerItemPicker>(), item);
            Frames(1);

            Assert.True(item == null);
            Assert.Equal(new[] { ItemID.PowerUp_MoveSpeed }, picked);
            Assert.Equal(0, Stage<PlayerFieldItemInventory>().GetItemCount(ItemID.PowerUp_MoveSpeed));
            Assert.Equal(12f, Stage<PlayerParameters>().MoveSpeed.Value, 3);
            Assert.True(Stage<PlayerBuffCondition>().HasFlag(PlayerBuff.MoveSpeedUp));
            Frames(60);
            Assert.Equal(12f, Stage<PlayerParameters>().MoveSpeed.Value, 3);
            Stage<GameStateModel>().SetState(GameState.Playing);
            Frames(25);
            Assert.True(Stage<PlayerBuffCondition>().HasFlag(PlayerBuff.MoveSpeedUp));
            Frames(10);
            Assert.Equal(8f, Stage<PlayerParameters>().MoveSpeed.Value, 3);
            Assert.False(Stage<PlayerBuffCondition>().HasFlag(PlayerBuff.MoveSpeedUp));
        }

        public static TheoryData<string, int, int, int> PickUps => new TheoryData<string, int, int, int>
        {
            { "key", 0, 1, 0 },
            { "empty box", 1, 0, 0 },
            { "box with a key", 0, 0, 1 },
        };

        [Theory]
        [MemberData(nameof(PickUps))]
        public void APickedUpKeyGoesToTheSharedStockAndABoxIsCountedOrKeptWhole(string kind, int playerCount, int sharedKeys, int containers)
        {
            StartStage();
            var box = new FieldItemData(ItemID.PresentBox_Gold, FieldItemType.PresentBox, 0);
            var item = kind == "key" ? Item(Key()) : kind == "empty box" ? Item(box) : Item(box, Key());

            Touch(player.GetComponent<PlayerItemPicker>(), item);

            var inventory = Stage<PlayerFieldItemInventory>();
            Assert.Equal(playerCount, inventory.GetItemCount(kind == "key" ? ItemID.Key_PortalKey_Circle : ItemID.PresentBox_Gold));
            Assert.Equal(sharedKeys, Stage<SharedPlayerFieldItemInventory>().GetItemCount(ItemID.Key_PortalKey_Circle));
            Assert.Equal(containers, inventory.ContainerInventory.Count);
        }

        [Fact]
        public void ADeadPlayerLeavesTheItemOnTheField()
        {
            StartStage();
            var condition = Stage<PlayerCondition>();
            condition.Health.Sub(condition.MaxHp);
            var item = Item(Key());

            Touch(player.GetComponent<PlayerItemPicker>(), item);
            Frames(1);

            Assert.False(item == null);
            Assert.False(item.IsGot.Value);
            Assert.Equal(0, Stage<SharedPlayerFieldItemInventory>().GetItemCount(ItemID.Key_PortalKey_Circle));
        }

        // J18
        private static PortalData Portal(int number, string unlockKey) =>
            new PortalData(new StagePortalExcelRow { area = 1, number = number, isBootedFromTheBeginning = true, unlockKey = unlockKey });

        [Fact]
        public void AtAreaStartAKeylessPortalOpensAndAKeyedOneOpensOnlyOnceThePlayersPickedUpKeysPayForIt()
        {
            var structure = new StageStructure(1, 1);
            structure.SetPortalDatas(new[] { Portal(1, null), Portal(2, "Key_PortalKey_Circle@2") });
            Serialized.Set(stageList, "stageStructureDatas", new[] { structure });
            StartStage();
            var conditions = Stage<PortalConditionRepository>();
            var unlocker = Stage<PortalUnlocker>();
            var request = new PortalUnlockRequest(new PortalAddress(1, 2));
            var failed = new List<PortalAddress>();
            unlocker.OnRequestFailed.Subscribe(each => failed.Add(each.Address));

            Stage<AreaSequenceEvent>().NotifyAreaStarted();
            Assert.True(conditions.GetCondition(new PortalAddress(1, 1)).IsOpened);
            Assert.False(conditions.GetCondition(new PortalAddress(1, 2)).IsOpened);
            // As PlayerGimmickReciever does when the player presses interact at the locked portal.
            Touch(player.GetComponent<PlayerItemPicker>(), Item(Key()));
            Assert.False(unlocker.TryPortalUnlock(request));
            Assert.Equal(new[] { new PortalAddress(1, 2) }, failed);
            Touch(player.GetComponent<PlayerItemPicker>(), Item(Key()));
            Assert.True(unlocker.TryPortalUnlock(request));

            Assert.True(conditions.GetCondition(new PortalAddress(1, 2)).IsOpened);
            Assert.Equal(0, Stage<SharedPlayerFieldItemInventory>().GetItemCount(ItemID.Key_PortalKey_Circle));
            Touch(player.GetComponent<PlayerItemPicker>(), Item(Key()));
            Assert.False(unlocker.TryPortalUnlock(request));
            Assert.Single(failed);
            Assert.Equal(1, Stage<SharedPlayerFieldItemInventory>().GetItemCount(ItemID.Key_PortalKey_Circle));
        }

        // J19
        private static GameObject StageMapPagePrefab()
        {
            var prefab = Prefabs.Create("StageMap", typeof(RectTransform), typeof(ZenAutoInjecter), typeof(CanvasGroup), typeof(StageMapPageView), typeof(StageMapPresenter));
            var mapRoot = new GameObject("MapRoot");
            var background = new GameObject("BackGround");
            mapRoot.transform.SetParent(prefab.transform);
            background.transform.SetParent(prefab.transform);
            background.SetActive(false);
            var view = prefab.GetComponent<StageMapPageView>();
            Serialized.Set(view, "mapRoot", mapRoot.transform);
            Serialized.Set(view, "canvasGroup", prefab.GetComponent<CanvasGroup>());
            Serialized.Set(view, "backGroundObject", background);
            Serialized.Set(view, "faceIconSpriteData", ScriptableObject.CreateInstance<PlayerFaceIconSpriteData>());
            Serialized.Set(prefab.GetComponent<StageMapPresenter>(), "pageView", view);
            return prefab;
        }

        [Fact]
        public void SelectInPlayPausesTheStageAndOpensTheMapAndSelectAgainClosesItAndResumes()
        {
            Serialized.Set(inGameKeys, "stageMapViewKey", "StageMap");
            pages.Add(StageMapPagePrefab());
            StartStage();
            Stage<GameStateModel>().SetState(GameState.Playing);
            Frames(3);
            var maps = PageContainer.Find(inGameKeys.StageMapContainerKey);
            var background = Assert.Single(maps.Pages).transform.Find("BackGround").gameObject;
            var input = player.GetComponent<PlayerGamingInput>().Input;

            Press(pad => pad.selectButton);
            Frames(1);
            Assert.True(Stage<StageMapModel>().IsOpened);
            Assert.True(project.Resolve<PauseEvent>().IsPause);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(background.activeSelf);
            Assert.Equal("UI", input.currentActionMap.name);

            Press(pad => pad.selectButton);
            Assert.False(Stage<StageMapModel>().IsOpened);
            Assert.False(project.Resolve<PauseEvent>().IsPause);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(background.activeSelf);
            Assert.Equal("Gaming", input.currentActionMap.name);
        }

        [Fact]
        public void FocusLostInPlayPausesTheGameAndItsPlaylistsAndFocusBackResumesThem()
        {
            StartStage();
            Stage<GameStateModel>().SetState(GameState.Playing);
            var playlist = new GameObject("BGM").AddComponent<PlaylistController>();
            playlist.StartPlaylist("Stage");

            ApplicationEvents.Focus(false);
            Assert.True(project.Resolve<PauseEvent>().IsPause);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal((PlaylistController.PlaylistStates.Paused, true), (playlist.PlaylistState, MasterAudio.IsMixerPaused));

            ApplicationEvents.Focus(true);
            Assert.False(project.Resolve<PauseEvent>().IsPause);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal((PlaylistController.PlaylistStates.Playing, false), (playlist.PlaylistState, MasterAudio.IsMixerPaused));
        }

        [Fact]
        public void StartInPlayPausesTheStageAndOpensTheInGameOptionMenu()
        {
            StartStage();
            Stage<GameStateModel>().SetState(GameState.Playing);
            Frames(3);

            Press(pad => pad.startButton);
            Frames(1);

            Assert.True(Stage<InGameOptionModel>().IsOpened);
            Assert.True(project.Resolve<PauseEvent>().IsPause);
            Assert.Equal(0f, Time.timeScale);
            Assert.Same(player.GetComponent<PlayerGamingInput>().Input, Stage<OptionModel>().PlayerInput);
        }

        [Theory]
        [InlineData("not playing")]
        [InlineData("boss area")]
        [InlineData("the HUD has not settled")]
        public void NoMenuOpensNorPauseComesWhen(string situation)
        {
            StartStage(bossArea: situation == "boss area");
            Stage<GameStateModel>().SetState(situation == "not playing" ? GameState.Standby : GameState.Playing);
            Frames(situation == "the HUD has not settled" ? 0 : 3);

            Press(pad => pad.selectButton);
            if (situation != "boss area")
            {
                Press(pad => pad.startButton);
            }
            Frames(1);

            Assert.False(Stage<StageMapModel>().IsOpened);
            Assert.False(Stage<InGameOptionModel>().IsOpened);
            Assert.False(project.Resolve<PauseEvent>().IsPause);
            Assert.Equal(1f, Time.timeScale);
        }

        // J20
        private GameObject DeathPenaltySpawner()
        {
            var settings = ScriptableObject.CreateInstance<DeathPenaltySpawnSettings>();
            Serialized.Set(settings, "spawnTimeNormal", 1f);
            Serialized.Set(settings, "spawnWaitTime", 1.5f);
            var spawner = Inactive("DeathPenaltySpawner");
            Serialized.Set(spawner.AddComponent<DeathPenaltySpawner>(), "spawnSettings", settings);
            return spawner;
        }

        [Fact]
        public void ThePenaltyTimerStartsAtTheDifficultysTimeRunsOnlyInPlayIsRaisedToTheWaitAtAreaStartAndThenRunsOut()
        {
            project.Resolve<SystemOptionSettings>().SetDifficulty(DifficultyType.Normal);
            StartStage(false, DeathPenaltySpawner());
            var timer = Stage<DeathPenaltySpawnTimer>();
            var finished = 0;
            timer.OnFinished.Subscribe(_ => finished++);

            Stage<StageStartEvent>().Notify();
            Frames(30);
            Assert.Equal(1f, timer.RemainTime.Value, 3);
            Stage<GameStateModel>().SetState(GameState.Playing);
            Frames(30);
            Assert.Equal(0.5f, timer.RemainTime.Value, 2);
            Stage<AreaSequenceEvent>().NotifyAreaStarted();
            Assert.Equal(1.5f, timer.RemainTime.Value, 3);
            Frames(85);
            Assert.Equal(0, finished);
            Frames(10);
            Assert.Equal(1, finished);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void ThePenaltyTimerStandsStillInABossAreaOrAnAreaStartedAlone(bool bossArea, bool standAlone)
        {
            project.Resolve<SystemOptionSettings>().SetDifficulty(DifficultyType.Normal);
            StartStage(bossArea, DeathPenaltySpawner());
            Stage<CurrentArea>().SetIsStandAlone(standAlone);
            Stage<GameStateModel>().SetState(GameState.Playing);

            Stage<StageStartEvent>().Notify();
            Frames(30);

            Assert.Equal(1f, Stage<DeathPenaltySpawnTimer>().RemainTime.Value, 3);
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, true)]
        public void AHiddenTomWhoseWorldWasFoundAtAnEarlierClearStaysHiddenAndCannotBeTalkedTo(int foundWorld, bool shown)
        {
            var projectStages = Wiring.ProjectAsset<StageListData>("stageListData");
            Serialized.Set(projectStages, "lastWorld", 2);
            Serialized.Set(projectStages, "stageCountPerWorld", 1);
            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();
            project.Resolve<SaveLoadEvent>().NewGame();
            // As ResultModel.SaveStageCondition records a Tom found in the cleared stage's world.
            project.Resolve<HiddenTomConditionRepository>().SetIsFind(foundWorld, true);
            var tom = Inactive("HiddenTom");
            var model = new GameObject("Model");
            model.transform.SetParent(tom.transform);
            var hiddenTom = tom.AddComponent<HiddenTom>();
            Serialized.Set(hiddenTom, "model", model);
            Serialized.Set(hiddenTom, "enterTriggerEvent", tom.AddComponent<TriggerEventObserver>());

            StartStage(false, tom);
            Frames(1);

            Assert.Contains(project.Resolve<SaveDataHolder>().GameSave.HiddenTomConditions, each => each.World == foundWorld && each.IsFind);
            Assert.Equal(shown, model.activeSelf);
            if (!shown)
            {
                Assert.False(hiddenTom.TryTalk(null));
            }
        }

        [Fact]
        public void AClearedStageUnlocksOnlyItsOwnTutorials()
        {
            var settings = (TutorialConditionSettings)project.Resolve<ITutorialConditionSettings>();
            var kick = new TutorialConditionSettings.ClearedStage();
            Serialized.Set(kick, "world", 1);
            Serialized.Set(kick, "stage", 2);
            Serialized.Set(kick, "tutorialName", "Kick");
            Serialized.Set(settings, "clearedStages", new[] { kick });
            var projectStages = Wiring.ProjectAsset<StageListData>("stageListData");
            Serialized.Set(projectStages, "lastWorld", 1);
            Serialized.Set(projectStages, "stageCountPerWorld", 2);
            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();
            project.Resolve<SaveLoadEvent>().NewGame();

            // As ResultModel does at a stage clear.
            project.Resolve<ITutorialUnlocker>().Unlock(1, 1);
            Assert.False(project.Resolve<SaveDataHolder>().GameSave.ExistsTutorialName("Kick"));
            project.Resolve<ITutorialUnlocker>().Unlock(1, 2);
            Assert.True(project.Resolve<SaveDataHolder>().GameSave.ExistsTutorialName("Kick"));
        }
    }
}
