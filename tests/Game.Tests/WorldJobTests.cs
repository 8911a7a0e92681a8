using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Gardador.SBW.Host;
using UniRx;
using UnityEngine;
using Animancer;
using UnityEngine.AI;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// The world hub as the program joins it: the project context the host builds, a new game, and the
    /// stage-select map scene with its installer, sequencer and panels.
    /// </summary>
    public class WorldJobTests : EngineTest
    {
        private readonly DiContainer project;
        private readonly List<string> savedUnlocks = new List<string>();

        public WorldJobTests()
        {
            Gardador.SavefileService.initialized = false;
            Boot.Build(Path.Combine(AppContext.BaseDirectory, "GameInputActions.inputactions"));
            // The boot load and its scene changes are the boot job's; this game goes on from a new game.
            UnityEngine.Object.FindObjectOfType<BootLoader>().enabled = false;
            project = ProjectContext.Instance.Container;
            var installer = ProjectContext.Instance.GetComponent<ProjectInstaller>();
            var stageList = (StageListData)Field(installer, "stageListData");
            Serialized.Set(stageList, "lastWorld", 3);
            Serialized.Set(stageList, "stageCountPerWorld", 3);
            Serialized.Set(project.Resolve<WorldMasterData>(), "worldDataList", new List<WorldData> { World(0, "Map1"), World(1, "Map2"), World(2, "") });
            var loading = project.Resolve<ScreenService>().GetComponentInChildren<LoadingView>();
            Serialized.Set(Field(loading, "screenData"), "screenDatas", new[] { LoadingSprite(1), LoadingSprite(2) });
            new GameObject("ElapsedTimeManager").AddComponent<Gardador.ElapsedTimeManager>();
            var saveLoadEvent = project.Resolve<SaveLoadEvent>();
            saveLoadEvent.NewGame();
            saveLoadEvent.OnBeforeSaveGameData.Subscribe(data => savedUnlocks.Add(string.Join(" ", data.StageSelectMapUnlockConditions.Where(each => each.IsUnlocked).Select(each => each.World + "-" + each.Stage))));
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static WorldData World(int id, string mapKey)
        {
            var world = new WorldData();
            Serialized.Set(world, "id", id);
            Serialized.Set(world, "stageSelectMapKey", mapKey);
            return world;
        }

        private static LoadingScreenSprites LoadingSprite(int world)
        {
            var sprites = new LoadingScreenSprites();
            Serialized.Set(sprites, "world", world);
            Serialized.Set(sprites, "icon", new AssetReferenceSprite("LoadingIcon" + world));
            return sprites;
        }

        private static T Run<T>(UniTask<T> task)
        {
            var awaiter = task.GetAwaiter();
            for (var frame = 0; frame < 600 && !awaiter.IsCompleted; frame++)
            {
                EngineLoop.Frame();
            }
            return awaiter.GetResult();
        }

        /// <summary>
        /// The map of world 1 loaded as the title loads it, holding what its scene file would: a camera, the map with its
        /// player generator, the sequencer with three panels, its timeline and the boss, the installer with its assets,
        /// then the scene context (built inactive, so the scene's objects are injected before they wake).
        /// </summary>
        private (StageSelectPanel[] panels, DiContainer container) OpenMap()
        {
            Run(project.Resolve<IGameFlowService>().LoadSceneAsync<IGameFlowScene>("Map1", LoadSceneMode.Additive));
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Map1"));
            var root = new GameObject("Map");
            root.SetActive(false);
            var sequencer = Child<StageSelectMapSequencer>(root.transform, "Sequencer");
            Child<Camera>(root.transform, "Main Camera").tag = "MainCamera";
            var panels = Enumerable.Range(1, 3).Select(stage => Panel(sequencer.transform, stage)).ToArray();
            var director = sequencer.gameObject.AddComponent<PlayableDirector>();
            director.playableAsset = ScriptableObject.CreateInstance<OneSecondTimeline>();
            director.extrapolationMode = DirectorWrapMode.Hold;
            var mapDirector = sequencer.gameObject.AddComponent<StageSelectMapPlayableDirector>();
            Serialized.Set(mapDirector, "playableDirector", director);
            var boss = Child<StageSelectMapBossObject>(sequencer.transform, "Boss");
            Serialized.Set(boss, "virtualCamera", Child<CinemachineVirtualCamera>(boss.transform, "BossCamera"));
            Serialized.Set(sequencer, "worldNumber", 1);
            Serialized.Set(sequencer, "stageSelectPanels", panels);
            Serialized.Set(sequencer, "playableDirector", mapDirector);
            Serialized.Set(sequencer, "bossEnemyObject", boss);
            var map = Child<StageSelectMap>(root.transform, "StageSelectMap");
            Serialized.Set(map, "playerFirstPosition", map.transform);
            Serialized.Set(map, "stageSelectPanelsRoot", sequencer.transform);
            Serialized.Set(map, "stageSelectMapObjects", new GameObject[0]);
            var player = Prefabs.Create("MapPlayer", typeof(NavMeshAgent), typeof(Rigidbody), typeof(AnimancerTransitionHolder), typeof(StageSelectMapPlayer));
            foreach (var (field, value) in new (string, object)[] { ("agent", player.GetComponent<NavMeshAgent>()), ("rigidBody", player.GetComponent<Rigidbody>()), ("transitionHolder", player.GetComponent<AnimancerTransitionHolder>()), ("modelParent", player.transform), ("showEffectRoot", player.transform) })
            {
                Serialized.Set(player.GetComponent<StageSelectMapPlayer>(), field, value);
            }
            var generator = Child<StageSelectMapPlayerGenerator>(root.transform, "Players");
            Serialized.Set(generator, "prefab", player.GetComponent<StageSelectMapPlayer>());
            Serialized.Set(generator, "targetGroup", generator.gameObject.AddComponent<CinemachineTargetGroup>());
            var bgm = Child<BGMStarter>(root.transform, "BGM");
            foreach (var (component, bindType) in new (Component, ZenjectBinding.BindTypes)[] { (bgm, ZenjectBinding.BindTypes.Self), (generator, ZenjectBinding.BindTypes.AllInterfaces) })
            {
                var binding = component.gameObject.AddComponent<ZenjectBinding>();
                binding.Components = new[] { component };
                binding.BindType = bindType;
            }

            var context = new GameObject("SceneContext");
            context.SetActive(false);
            var installer = context.AddComponent<StageSelectMapInstaller>();
            foreach (var field in typeof(StageSelectMapInstaller).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                field.SetValue(installer, ScriptableObject.CreateInstance(field.FieldType));
            }
            var settings = Field(installer, "stageSelectMapSettingData");
            Serialized.Set(settings, "worldSymbolAnimationSetting", new WorldSymbolAnimationSetting());
            Serialized.Set(settings, "firstWorldSymbolAnimationSetting", new WorldSymbolAnimationSetting());
            context.AddComponent<SceneContext>();
            context.SetActive(true);
            root.SetActive(true);
            return (panels, context.GetComponent<SceneContext>().Container);
        }

        private static T Child<T>(Transform parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent);
            return child.AddComponent<T>();
        }

        private static StageSelectPanel Panel(Transform parent, int stage)
        {
            var panel = Child<StageSelectPanel>(parent, "Panel" + stage);
            Serialized.Set(panel, "world", 1);
            Serialized.Set(panel, "stage", stage);
            var looks = new List<StageSelectPanel.PanelModelData>();
            foreach (StageSelectPanelType type in Enum.GetValues(typeof(StageSelectPanelType)))
            {
                var look = new StageSelectPanel.PanelModelData();
                Serialized.Set(look, "panelType", type);
                var model = new GameObject(type.ToString());
                model.transform.SetParent(panel.transform);
                Serialized.Set(look, "model", model);
                looks.Add(look);
            }
            Serialized.Set(panel, "panelModelDataList", looks);
            Serialized.Set(panel, "virtualCamera", Child<CinemachineVirtualCamera>(panel.transform, "PanelCamera"));
            foreach (var name in new[] { "panelActiveEffect", "panelOpenEffect" })
            {
                var effect = Child<ParticlePlayer>(panel.transform, name);
                Serialized.Set(effect, "particles", new ParticleSystem[0]);
                Serialized.Set(panel, name, effect);
            }
            Serialized.Set(panel, "panelOpenAnimation", panel.gameObject.AddComponent<DOTweenAnimation>());
            return panel;
        }

        private static string Look(StageSelectPanel panel)
        {
            return Enum.GetNames(typeof(StageSelectPanelType)).Single(name => panel.transform.Find(name).gameObject.activeSelf);
        }

        // The map's players come from the map's join; with no device joined yet there are none.
        private (StageSelectPanel[] panels, IStageSelectMapStateSetter state, DiContainer map) ShowMap(bool fromTitle)
        {
            var (panels, map) = OpenMap();
            Frames(1);
            project.Resolve<ISelectedStageModelSetter>().ShowStageSelectMapUI(fromTitle);
            return (panels, map.Resolve<IStageSelectMapStateSetter>(), map);
        }

        [Fact]
        public void TheTitlesContinuePlaysTheWorldIntroOnceUnlocksTheReachedStageSavesItAndSelectsItsPanelWhichASubmitStarts()
        {
            project.Resolve<IGameProgressSetter>().SetProgress(1, 2);
            var unlocks = project.Resolve<IStageSelectMapUnlockConditionRepository>();
            unlocks.GetUnlockCondition(1, 1).SetIsUnlocked(true);
            project.Resolve<IStageConditionRepository>().GetCondition(1, 1).SetClearCount(1);
            project.Resolve<ISaveDataHolder>().GameSave.SetLastPlayedStage(1, 1);
            project.Resolve<ISelectedStageModelSetter>().SelectedStage(1, 2);

            var (panels, state, map) = ShowMap(true);
            Frames(30);
            Assert.Equal(new[] { "Clear", "Lock", "Lock" }, panels.Select(Look));
            Assert.False(unlocks.IsIntroductionDone(1));
            Assert.Empty(savedUnlocks);
            Frames(300);
            Assert.Equal(StageSelectMapState.Playing, state.Current.Value);
            Assert.Equal(new[] { "Clear", "Unlock", "Lock" }, panels.Select(Look));
            Assert.True(unlocks.IsIntroductionDone(1));
            Assert.Equal(new[] { "1-1 1-2" }, savedUnlocks);
            Assert.Equal(new[] { false, true, false }, panels.Select(panel => panel.IsSelected));

            map.Resolve<IStageSelectMapMenuModelSetter>().Submit();
            Assert.Equal(StageSelectMapState.StageStart, state.Current.Value);
        }

        [Theory]
        [InlineData(false, "Clear")]
        [InlineData(true, "WindaClear")]
        public void OnAReturnAStageReachedButAlreadyClearedUnlocksWithItsClearLookWithoutIntroAnimationOrSave(bool withWinda, string look)
        {
            project.Resolve<IGameProgressSetter>().SetProgress(1, 1);
            var cleared = project.Resolve<IStageConditionRepository>().GetCondition(1, 1);
            cleared.SetClearCount(1);
            cleared.SetIsSucceededWithWinda(withWinda);
            project.Resolve<ISaveDataHolder>().GameSave.SetLastPlayedStage(1, 1);

            var (panels, state, _) = ShowMap(false);
            Frames(10);
            Assert.Equal(StageSelectMapState.Playing, state.Current.Value);
            Assert.Equal(new[] { look, "Lock", "Lock" }, panels.Select(Look));
            Assert.True(project.Resolve<IStageSelectMapUnlockConditionRepository>().GetUnlockCondition(1, 1).IsUnlocked);
            Assert.False(project.Resolve<IStageSelectMapUnlockConditionRepository>().IsIntroductionDone(1));
            Assert.Empty(savedUnlocks);
        }

        [Fact]
        public void PickingWorldTwoOnTheWorldMapSwapsTheMapSceneBehindTheFadeAndLoadingScreenAndShowsTheNewMap()
        {
            var (_, state, map) = ShowMap(true);
            Frames(300);
            var worldMap = map.Resolve<IWorldMapMenuModelSetter>();
            worldMap.OpenWorldMapMenu(0);
            worldMap.PushEnterWorldMapMenu();
            Assert.Equal(StageSelectMapState.WorldMapMenu, state.Current.Value);
            var selected = project.Resolve<ISelectedStageModelSetter>();
            var shown = new List<bool>();
            selected.OnShowStageSelectMapUI.Subscribe(_ => shown.Add(selected.IsForciblyShowWorldName));

            var task = worldMap.LoadStageSelectSceneAsync(1);
            Frames(2);
            Assert.True(worldMap.IsLoading);
            Assert.True(Run(task));
            Assert.False(worldMap.IsLoading);
            Assert.False(SceneManager.GetSceneByName("Map1").IsValid());
            Assert.True(SceneManager.GetSceneByName("Map2").isLoaded);
            Assert.Equal((2, 1), (selected.World, selected.Stage));
            var screen = project.Resolve<IScreenService>();
            Assert.True(screen.Fade.IsActive && screen.Loading.IsActive);
            Assert.Equal("LoadingIcon2", project.Resolve<ScreenService>().GetComponentInChildren<LoadingView>().GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.False(LoadingFaster.IsEnabled);
            Assert.Equal(new[] { false }, shown);
        }

        [Fact]
        public void AWorldWithoutAMapIsRefusedAndNothingLoads()
        {
            var (_, _, map) = ShowMap(true);
            Frames(300);
            var selected = project.Resolve<ISelectedStageModelSetter>();

            Assert.False(Run(map.Resolve<IWorldMapMenuModelSetter>().LoadStageSelectSceneAsync(2)));
            Assert.True(SceneManager.GetSceneByName("Map1").isLoaded);
            Assert.Equal((-1, -1), (selected.World, selected.Stage));
            Assert.False(project.Resolve<IScreenService>().Fade.IsActive);
        }

        [Fact]
        public void OnTheMapAPadsSouthAndAKeyboardsZJoinTheFreeSlotsAndALostPadLeavesAndRejoinsItsSlot()
        {
            var (_, _, map) = ShowMap(true);
            Frames(300);
            var assigner = project.Resolve<PcPlayerInputAssigner>();
            var players = map.Resolve<IStageSelectMapPlayerList>();
            var pad = Gamepad.current;
            Assert.Contains(pad, assigner.GetUnregisteredDevices());
            Assert.Empty(players.Players);

            pad.buttonSouth.StandInPress();
            Frames(5);
            Keyboard.current.zKey.StandInPress();
            Frames(5);
            Assert.Equal(new[] { "Gamepad", "Keyboard&Mouse" }, Enumerable.Range(0, 2).Select(slot => PcPlayerInputAssigner.TryGetDeviceForSlot(slot).currentControlScheme));
            Assert.Equal(pad, PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices.Single());
            Assert.Equal(Keyboard.current, PcPlayerInputAssigner.TryGetDeviceForSlot(1).devices.Single());
            Assert.DoesNotContain(pad, assigner.GetUnregisteredDevices());
            Assert.Equal(new[] { 0, 1 }, players.Players.Select(player => player.Index).OrderBy(index => index));

            InputSystem.RemoveDevice(pad);
            Frames(5);
            Assert.Empty(PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices);
            Assert.Equal(new[] { 1 }, players.Players.Select(player => player.Index));

            InputSystem.AddDevice(pad);
            Frames(5);
            Assert.Equal(pad, PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices.Single());
            Assert.Equal(new[] { 0, 1 }, players.Players.Select(player => player.Index).OrderBy(index => index));
        }

        [Fact]
        public void ALostPadWhoseSlotWasTakenMeanwhileDoesNotRejoinItButJoinsAFreeOneOnItsSouth()
        {
            var (_, _, map) = ShowMap(true);
            Frames(300);
            var assigner = project.Resolve<PcPlayerInputAssigner>();
            var first = Gamepad.current;
            first.buttonSouth.StandInPress();
            Frames(5);
            InputSystem.RemoveDevice(first);
            var second = InputSystem.AddDevice<Gamepad>();
            second.buttonSouth.StandInPress();
            Frames(5);
            Assert.Equal(second, PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices.Single());

            InputSystem.AddDevice(first);
            Frames(5);
            Assert.Empty(PcPlayerInputAssigner.TryGetDeviceForSlot(1).devices);
            Assert.Contains(first, assigner.GetUnregisteredDevices());
            first.buttonSouth.StandInRelease();
            Frames(2);
            first.buttonSouth.StandInPress();
            Frames(5);
            Assert.Equal(first, PcPlayerInputAssigner.TryGetDeviceForSlot(1).devices.Single());
            Assert.Equal(new[] { 0, 1 }, map.Resolve<IStageSelectMapPlayerList>().Players.Select(player => player.Index).OrderBy(index => index));
        }

        [Fact]
        public void TheStartKeepsTheDisplayWhenNothingIsSavedAndAppliesTheCommittedDisplaySettingAtTheNextStart()
        {
            Assert.Equal((1920, 1080, FullScreenMode.FullScreenWindow, 1), (Screen.width, Screen.height, Screen.fullScreenMode, QualitySettings.vSyncCount));
            project.Resolve<DisplaySettingManager>().CommitSettingToPref(new DisplaySettingState { resolution = new Vector2Int(1280, 720), fullscreenMode = FullScreenMode.Windowed, vsync = false });

            EngineLoop.Reset();
            Boot.Build(Path.Combine(AppContext.BaseDirectory, "GameInputActions.inputactions"));
            Assert.Equal((1280, 720, FullScreenMode.Windowed, 0), (Screen.width, Screen.height, Screen.fullScreenMode, QualitySettings.vSyncCount));
            var display = ProjectContext.Instance.Container.Resolve<DisplaySettingManager>();
            Assert.False(display.IsDisplayResolutionDirty(display.ReadSettingFromPref()));
        }

        [Fact]
        public void APadVibratesForItsSecondsOfUnscaledTimeAndANewerRequestReplacesTheStop()
        {
            var container = new DiContainer();
            container.BindInterfacesAndSelfTo<GamepadVibrationEvent>().AsSingle();
            var vibration = new GameObject("Vibration").AddComponent<GamepadVibration>();
            container.Inject(vibration);
            Frames(1);
            var pad = Gamepad.current;
            var trigger = container.Resolve<IGamepadVibrationEventTrigger>();
            Time.timeScale = 0f;

            trigger.Vibration(new GamepadVibrationEventParam(pad, 0f, 0.8f, 0.4f));
            Assert.Equal((0f, 0.8f), (pad.lowFrequencyMotorSpeed, pad.highFrequencyMotorSpeed));
            Frames(12);
            trigger.Vibration(new GamepadVibrationEventParam(pad, 0.5f, 0.2f, 0.4f));
            Frames(18);
            Assert.Equal((0.5f, 0.2f), (pad.lowFrequencyMotorSpeed, pad.highFrequencyMotorSpeed));
            Frames(8);
            Assert.Equal((0f, 0f), (pad.lowFrequencyMotorSpeed, pad.highFrequencyMotorSpeed));
        }

        private sealed class OneSecondTimeline : PlayableAsset
        {
            public override double duration => 1d;

            public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
        }
    }
}
