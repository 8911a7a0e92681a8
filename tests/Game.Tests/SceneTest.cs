using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Animancer;
using Arbor;
using Arbor.BehaviourTree;
using Cysharp.Threading.Tasks;
using Cinemachine;
using DG.Tweening;
using KinematicCharacterController;
using LeTai.TrueShadow;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Scenes as their files would hold them, for the job tests that load them: the project context the host makes, StageCommon
    /// with its installers, sequences, start page and the player prefab, area scenes; each scene is filled as it loads.
    /// </summary>
    public abstract class SceneTest : EngineTest
    {
        protected readonly List<UnityAction<Scene, LoadSceneMode>> sceneHooks = new();
        protected DiContainer stage;
        protected GameObject PlayerPrefab;
        // The damage of the boss's attack.
        protected float BossDamage = 1f;
        // The game-over page's sub pages (its menu and the continue page).
        protected readonly List<GameObject> GameOverPages = new();
        // Objects of area 1 placed inactive by PlayStage's holds, woken once the area's context has injected them.
        protected readonly List<GameObject> AreaObjects = new();
        // The enemy spawn points that area 1's wave spawner holds.
        protected readonly List<EnemySpawnPoint> SpawnPoints = new();

        protected SceneTest()
        {
            Gardador.SavefileService.initialized = false;
        }

        public override void Dispose()
        {
            sceneHooks.ForEach(hook => SceneManager.sceneLoaded -= hook);
            base.Dispose();
        }

        // The project context as the host makes it, with the given assets, a loading icon and the default player model.
        protected static DiContainer Project(params ScriptableObject[] assets)
        {
            var project = new GameObject("ProjectContext");
            var input = Wiring.PlayerInputPrefab();
            var screen = Prefabs.Create("ScreenService", typeof(RectTransform), typeof(ScreenService));
            foreach (var (type, field) in new[] { (typeof(FadeController), "fadeController"), (typeof(LoadingController), "loadingController"), (typeof(AutoSaveNoticeController), "autoSaveNoticeController"), (typeof(IrisShotController), "irisShotController") })
            {
                var part = Prefabs.Create(type.Name, typeof(RectTransform), typeof(CanvasGroup), type, typeof(Image), typeof(LoadingView));
                part.transform.SetParent(screen.transform, false);
                Set(screen.GetComponent<ScreenService>(), (field, Set(part.GetComponent(type), ("canvasGroup", part.GetComponent<CanvasGroup>()))));
            }
            var iris = screen.GetComponentInChildren<IrisShotController>();
            Set(iris, ("unmaskImage", iris.GetComponent<Image>()));
            var loading = screen.GetComponentInChildren<LoadingController>();
            var icon = Make<LoadingScreenSprites>(("world", 1), ("icon", new AssetReferenceSprite("Icon")));
            Set(loading, ("loadingView", Set(loading.GetComponent<LoadingView>(), ("worldIcon", loading.GetComponent<Image>()), ("screenData", Make<LoadingScreenData>(("screenDatas", new[] { icon }))))));
            var options = Wiring.SystemOptionPrefab();
            Set(Fill(project.AddComponent<ProjectInstaller>(), assets.Append(DefaultPlayerModels()).ToArray()), ("playerInputPrefab", input), ("systemOptionPrefab", options), ("screenServicePrefab", screen.GetComponent<ScreenService>()));
            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();
            return project.AddComponent<ProjectContext>().Container;
        }

        // The default player model that the project finds by its address, with the animations its first states, its jumps, falls, landings, its throw, its death and its knock-back play.
        protected static PlayerModelPrefabListData DefaultPlayerModels()
        {
            var locomotion = Make<Float1ControllerTransitionAssetPair>(("key", "Locomotion"), ("assetTransition", new Float1ControllerTransitionAsset.UnShared { Asset = ScriptableObject.CreateInstance<Float1ControllerTransitionAsset>() }));
            var clips = new[] { "Jump01", "Jump02", "Jump03", "Falling01", "Falling02", "Falling03", "Landing01", "Landing02", "Landing03", "Throw", "Dead", "Kick", "Aim", "GaugeCharge", "KnockBack" }.Select(key => Make<TransitionAssetPair>(("key", key), ("assetTransition", new ClipTransitionAsset.UnShared { Asset = Set(ScriptableObject.CreateInstance<ClipTransitionAsset>(), ("transition", new ClipTransition { Clip = new AnimationClip() })) })));
            // The clear's animation, with the "Win" moment its asset names.
            var success = new ClipTransition { Clip = new AnimationClip() };
            success.Events.SetName(success.Events.Add(0.5f, null), "Win");
            clips = clips.Append(Make<TransitionAssetPair>(("key", "Success"), ("assetTransition", new ClipTransitionAsset.UnShared { Asset = Set(ScriptableObject.CreateInstance<ClipTransitionAsset>(), ("transition", success)) })));
            var animations = Make<PlayerAnimationAssetList>(("assetPairs", clips.ToArray()), ("float1AssetPairs", new[] { locomotion }));
            var model = Wiring.Wire(Prefabs.Create("NickModel", typeof(Animator), typeof(PlayerModel), typeof(AnimancerComponent), typeof(PlayerAccessoryChanger)));
            Set(model.GetComponent<PlayerModel>(), ("animationAssetList", animations));
            return Make<PlayerModelPrefabListData>(("defaultModels", new[] { new AssetReferenceGameObject(model.name), new AssetReferenceGameObject(model.name) }));
        }

        // The player prefab as its file holds it: ZenAutoInjecter, its GameObjectContext with IngamePlayerInstaller, the Player and its parts.
        protected static GameObject NickPrefab()
        {
            var nick = Wiring.Wire(Prefabs.Create("Nick", typeof(ZenAutoInjecter), typeof(GameObjectContext), typeof(IngamePlayerInstaller), typeof(Player), typeof(PlayerGameState), typeof(PlayerGamingInputRaw),
                typeof(PlayerGamingInput), typeof(KinematicCharacterMotor), typeof(PlayerCharacterController), typeof(PlayerJumpAction), typeof(PlayerKickAction), typeof(PlayerDribbleAction), typeof(PlayerDrillKick),
                typeof(PlayerIceShooter), typeof(PlayerWrapper), typeof(PlayerDamageReaction), typeof(PlayerGaugeCharger), typeof(PlayerFollowPoint), typeof(PlayerStepAction), typeof(PlayerAim), typeof(PlayerKnockBacker),
                typeof(AnimancerTransitionHolder), typeof(PlayerWarp), typeof(PlayerEffects), typeof(ParticleEmmisionController), typeof(PlayerHolder), typeof(PlayerGimmickReciever), typeof(TagObjectDetector), typeof(PlayerKickableFocus),
                typeof(PlayerKickEffect), typeof(PlayerRotator), typeof(TriggerEventObserver), typeof(PlayerDamageReciever), typeof(PlayerInvincibleBlinker), typeof(PlayerIceTrapSpawner), typeof(ParticleSystem), typeof(BoxCollider), typeof(PlayerMenuOpenTrigger), typeof(CinemachineImpulseSource),
                typeof(PlayerItemPicker)));
            Set(nick.GetComponent<PlayerDamageReciever>(), ("layer", DamageLayer.Player));
            Set(nick.GetComponent<PlayerInvincibleBlinker>(), ("gradient", new Gradient()));
            Set(nick.GetComponent<PlayerIceShooter>(), ("bulletPrefab", ActorJobTests.BulletPrefab()));
            // The spin effect is its own prefab, made on the model's hips.
            Set(nick.GetComponent<PlayerEffects>(), ("spinEffectPrefab", Wiring.Wire(Prefabs.Create("SpinEffect", typeof(ParticleSystem), typeof(ParticleEmmisionController))).GetComponent<ParticleEmmisionController>()));
            return nick;
        }

        // Each asset field of an installer: the given asset of its type, else a blank one.
        protected static T Fill<T>(T target, params ScriptableObject[] assets) where T : Component
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(field => typeof(ScriptableObject).IsAssignableFrom(field.FieldType)))
            {
                field.SetValue(target, assets.FirstOrDefault(field.FieldType.IsInstanceOfType) ?? ScriptableObject.CreateInstance(field.FieldType));
            }
            return target;
        }

        protected static T Set<T>(T target, params (string Field, object Value)[] fields)
        {
            Array.ForEach(fields, field => Serialized.Set(target, field.Field, field.Value));
            return target;
        }

        protected static T Make<T>(params (string Field, object Value)[] fields)
        {
            var type = typeof(T);
            return Set(typeof(ScriptableObject).IsAssignableFrom(type) ? (T)(object)ScriptableObject.CreateInstance(type) : (T)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type), fields);
        }

        protected static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        // What a scene holds when it loads (no scene files exist): its objects, then (unless it builds its own) its SceneContext with its contract or parent contract name.
        protected void SceneHolds(string name, Action<Scene> fill, Action<GameObject> install = null, Action<DiContainer> made = null, string contract = null, string parent = null, bool context = true)
        {
            UnityAction<Scene, LoadSceneMode> hook = (scene, mode) =>
            {
                if (scene.name == name)
                {
                    fill(scene);
                    if (!context)
                    {
                        return;
                    }
                    var sceneContext = InScene(scene, new GameObject("SceneContext"));
                    sceneContext.SetActive(false);
                    install?.Invoke(sceneContext);
                    var component = sceneContext.AddComponent<SceneContext>();
                    component.ContractNames = new[] { contract }.Where(each => each != null);
                    component.ParentContractNames = new[] { parent }.Where(each => each != null);
                    sceneContext.SetActive(true);
                    made?.Invoke(component.Container);
                }
            };
            SceneManager.sceneLoaded += hook;
            sceneHooks.Add(hook);
        }

        protected static GameObject InScene(Scene scene, GameObject root)
        {
            SceneManager.MoveGameObjectToScene(root, scene);
            return root;
        }

        protected static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).IsValid() && SceneManager.GetSceneByName(scene).isLoaded;

        // Scene objects bound by ZenjectBindings, left inactive (their art is not here).
        protected static GameObject Bound(params Type[] types)
        {
            var holder = new GameObject("Bound");
            holder.SetActive(false);
            foreach (var type in types)
            {
                Set(holder.AddComponent<ZenjectBinding>(), ("_components", new[] { holder.AddComponent(type) }), ("_bindType", ZenjectBinding.BindTypes.AllInterfaces));
            }
            return holder;
        }

        protected static T Page<T, TPresenter>(string name, params Type[] more) where T : Page where TPresenter : Component
        {
            var page = Prefabs.Create(name, new[] { typeof(RectTransform), typeof(ZenAutoInjecter), typeof(T), typeof(TPresenter) }.Concat(more).ToArray());
            Set(page.GetComponent<TPresenter>(), ("pageView", page.GetComponent<T>()));
            return page.GetComponent<T>();
        }

        protected static PageContainer Pages(string name, params GameObject[] prefabs)
        {
            var container = new GameObject(name).AddComponent<PageContainer>();
            container.AssetLoader = new PrefabLoader(prefabs);
            return container;
        }

        protected static StageListData StageList(int areas)
        {
            var scenes = Enumerable.Range(1, areas).Select(area => new AreaSceneData(1, 1, area, new AssetReferenceScene("W1S1A" + area))).ToArray();
            return Make<StageListData>(("lastWorld", 2), ("stageCountPerWorld", 3), ("areaSceneDatas", scenes));
        }

        // The world master data of both worlds (ids from 0) with their stage select maps' keys, by which a stage's end goes back to the map.
        protected static WorldMasterData Worlds() => Make<WorldMasterData>(("worldDataList", Enumerable.Range(0, 2).Select(id => Make<WorldData>(("id", id), ("stageSelectMapKey", "Map_W" + (id + 1)), ("crestReferenceSprite", new AssetReferenceSprite("Crest")))).ToList()));

        // The StageCommon scene: its installers, sequence objects, PostIngameSequencer, main page container and start (the
        // in-stage page), with a result and a game-over page, and its tutorial container.
        protected void StageCommon(params ScriptableObject[] assets) => StageCommon("StageCommon", null, assets);

        // A scene of that name holding StageCommon's objects and installers, with the given environment installer in place of IngameProductionEnvironment.
        protected void StageCommon(string name, Action<GameObject> environment, params ScriptableObject[] assets)
        {
            var hudKeys = new ScriptableObject[] { Make<InGameKeyData>(), Make<MissionKeyData>(), Make<ComboCounterKeyData>(), Make<ScoreKeyData>(), Make<OptionKeyData>(), Make<TutorialKeyData>() };
            // The coin reward's multipliers at their defaults.
            var coinMultipliers = Make<SushiCoinMultiplierSettings>(("scoreMultipliers", new SushiCoinScoreMultiplier[0]),
                ("difficultyMultiplier", Activator.CreateInstance(typeof(SushiCoinMultiplierSettings).GetNestedType("SushiCoinMultiplierByDifficulty", BindingFlags.NonPublic), true)));
            // The pages' keys, the worlds and the item icons (their asset linked to the project's item list) unless given.
            assets = assets.Concat(hudKeys).Append(coinMultipliers).Concat(new ScriptableObject[] { Make<MainContainerKeyData>(("mainPageContainerKey", "Main")), Make<ResultKeyData>(("resultViewKey", "Result"), ("resultPageContainerKey", "ResultPages"), ("resultScoreViewKey", "ResultScore")),
                Make<GameOverKeyData>(("gameOverViewKey", "GameOver"), ("gameOverContainerKey", "GameOverPages"), ("gameOverMenuViewKey", "GameOverMenu"),
                ("gameContinueContainerKey", "GameOverPages"), ("gameContinueViewKey", "GameContinue")), Worlds(),
                Make<ItemIconSpriteMasterData>(("itemListData", Wiring.ProjectAsset<ItemListData>("itemListData"))) }).Concat(HudAssets()).ToArray();
            SceneHolds(name, scene =>
            {
                var holder = InScene(scene, Bound(typeof(StageStartSequence), typeof(AreaIntroSequencer), typeof(MultiplayerLocationResolver), typeof(AreaWarpSequence),
                    typeof(StageContinueSequence), typeof(AreaOutroSequence), typeof(FieldScorePopUpper), typeof(StageRewardItemUnlocker), typeof(KickBackBonusView)));
                // The enemy spawner, with its notice and spawn effects, and the particle pool, awake.
                var spawners = InScene(scene, Bound(typeof(EnemySpawner), typeof(InGameParticlePool)));
                Set(spawners.GetComponent<EnemySpawner>(), ("noticeEffectPrefab", Prefabs.Create("SpawnNotice")), ("spawnEffect", Make<ParticlePlayerSpawnObject>(("particlePlayerPrefab", Prefabs.Create("SpawnEffect", typeof(ParticlePlayer)).GetComponent<ParticlePlayer>()))));
                spawners.SetActive(true);
                // The score pop-ups' spawner, awake on its canvas, with its text prefab.
                var text = Wiring.Wire(Prefabs.Create("PopUpText", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI), typeof(AnimancerComponent), typeof(IngamePopUpText), typeof(IngamePopUpTextMovementFixed), typeof(IngamePopUpTextMovementFollow)));
                var popUps = InScene(scene, new GameObject("PopUps", typeof(RectTransform), typeof(Canvas)));
                popUps.SetActive(false);
                var spawner = Set(popUps.AddComponent<IngamePopUpTextSpawner>(), ("prefab", Set(text.GetComponent<IngamePopUpText>(), ("popUpClip", new AnimationClip()))));
                Set(popUps.AddComponent<ZenjectBinding>(), ("_components", new Component[] { spawner }), ("_bindType", ZenjectBinding.BindTypes.AllInterfaces));
                popUps.SetActive(true);
                var camera = new GameObject("Camera").AddComponent<CinemachineVirtualCamera>();
                Set(holder.GetComponent<AreaWarpSequence>(), ("sequenceCamera", camera));
                Set(holder.GetComponent<StageStartSequence>(), ("sequenceCamera", camera));
                Set(holder.GetComponent<StageContinueSequence>(), ("sequenceCamera", camera));
                // The stage camera: the Camera with its brain, the virtual camera above and behind its target, looking down at it.
                var cameras = Linked(scene, "StageCamera", typeof(StageCameraSwitcher), typeof(ZenjectBinding));
                new GameObject("Main Camera", typeof(Camera), typeof(CinemachineBrain)).transform.SetParent(cameras.transform);
                Wiring.Wire(cameras);
                cameras.GetComponentInChildren<CinemachineCustomFramingTransposer>(true).m_TrackedObjectOffset = new Vector3(0f, 10f, -10f);
                cameras.GetComponentInChildren<CinemachineVirtualCamera>(true).transform.rotation = Quaternion.Euler(45f, 0f, 0f);
                Set(Wiring.Wire(InScene(scene, new GameObject("TargetGroup", typeof(CinemachineTargetGroup), typeof(AutoTargetGroupBinder)))).GetComponent<AutoTargetGroupBinder>(),
                    ("playerTargetGroupSettings", new AutoTargetGroupBinder.TargetGroupSettings()), ("enemyTargetGroupSettings", new AutoTargetGroupBinder.TargetGroupSettings()));
                Set(cameras.GetComponent<StageCameraSwitcher>(), ("cameraLookAreaSettings", new StageCameraLookAreaSettings()));
                Set(cameras.GetComponent<ZenjectBinding>(), ("_components", new Component[] { cameras.GetComponent<StageCameraSwitcher>() }), ("_bindType", ZenjectBinding.BindTypes.AllInterfaces));
                var clear = Linked(scene, "StageSuccess", typeof(StageSuccessSequence), typeof(PlayerStageClearLocations), typeof(BGMStarter));
                Set(clear.GetComponent<PlayerStageClearLocations>(), ("locations", new[] { clear.transform }));
                new[] { cameras, clear, Linked(scene, "StageFailed", typeof(StageFailedSequencer)) }.ToList().ForEach(each => each.SetActive(true));
                // The players' parent, awake so that the players it makes wake.
                var players = InScene(scene, new GameObject("Players"));
                var generator = Set(players.AddComponent<GamePlayerGenerator>(), ("prefabBindings", new[] { PlayerCharacterType.Nick, PlayerCharacterType.Tom }.Select(character => Make<GamePlayerGenerator.PrefabBindings>(("character", character), ("prefab", PlayerPrefab ??= NickPrefab()))).ToArray()));
                Set(players.AddComponent<ZenjectBinding>(), ("_components", new Component[] { generator }), ("_bindType", ZenjectBinding.BindTypes.AllInterfaces));
                Set(InScene(scene, new GameObject("PostIngame")).AddComponent<PostIngameSequencer>(), ("unlockItemSceneReference", new AssetReferenceScene("UnlockItem")));
                // The result page with its score page and the game-over page with its coin counter, each holding its sub container.
                var pages = new List<GameObject> { Page<ResultPageView, ResultPresenter>("Result").gameObject,
                    Wiring.Wire(Page<GameOverPageView, GameOverPresenter>("GameOver", typeof(TextMeshProUGUI), typeof(TrueShadow), typeof(DOTweenAnimation), typeof(SushiCoinCounterView)).gameObject) };
                Wiring.Part(pages[0], "ResultPages", typeof(PageContainer)).GetComponent<PageContainer>().AssetLoader = new PrefabLoader(StoreAssetJobTests.ResultScorePagePrefab());
                Wiring.Part(pages[1], "GameOverPages", typeof(PageContainer)).GetComponent<PageContainer>().AssetLoader = new PrefabLoader(GameOverPages);
                InScene(scene, new GameObject("Main")).AddComponent<PageContainer>().AssetLoader = new PrefabLoader(pages);
                InScene(scene, Wiring.InGameStart(pages, "Main", hudKeys));
                pages.AddRange(HudPages(hudKeys));
                InScene(scene, Pages("tutorialContainerKey", TutorialPages()).gameObject);
            }, context =>
            {
                Fill(context.AddComponent<IngameSettingsInstaller>(), assets);
                Fill(context.AddComponent<IngameUIInstaller>(), assets);
                (environment ?? (_ => Fill(context.AddComponent<IngameProductionEnvironment>(), assets)))(context);
            }, container => stage = container, contract: "StageCommon");
        }

        // Stage 1-1 of the stage list started as the game does, on the pad claimed at the title: StageCommon with the given assets and
        // player prefab, area 1 (a boss area or not) holding a floor under its start point (top at height 0) and what the job places
        // there. The pad's player once the stage plays.
        protected Player PlayStage(DiContainer project, StageListData stageList, GameObject playerPrefab, bool bossArea, Action<Scene> holds, params ScriptableObject[] assets)
        {
            PlayerPrefab = playerPrefab;
            StageCommon(assets.Append(stageList).ToArray());
            SceneHolds("W1S1A1", scene =>
            {
                Floor(scene);
                holds(scene);
            }, context: false);
            Area("W1S1A1", bossArea);
            SceneHolds("W1S1A1", _ => AreaObjects.ForEach(each => each.SetActive(true)), context: false);
            project.Resolve<IPlayerInputAssigner>().TryRegisterDevice(Gamepad.current);
            project.Resolve<ISelectedStageModelSetter>().LoadStageSceneAsync(1, 1).Forget();
            Wiring.RunUntil(() => stage != null && stage.Resolve<IGameState>().Current.Value == GameState.Playing, 300);
            return (Player)stage.Resolve<IPlayerList>().Players.First();
        }

        // A floor under an area's start point, its top at height 0.
        protected static void Floor(Scene scene)
        {
            var floor = InScene(scene, new GameObject("Floor")).AddComponent<BoxCollider>();
            floor.size = new Vector3(100f, 1f, 100f);
            floor.transform.position = new Vector3(0f, -0.5f, 0f);
        }

        // The BGM player that the MasterAudio scene holds, which a stage clear stops.
        protected static void BgmPlayer()
        {
            var playlist = new GameObject("BGMPlayer").AddComponent<DarkTonic.MasterAudio.PlaylistController>();
            Set(playlist.gameObject.AddComponent<BGMPlayer>(), ("bgmController", playlist), ("introController", playlist), ("synchronizeSEController", playlist));
        }

        // The tutorial pages under their keys' field names: the tutorial page holding its steps' container, the message, key guide and tips dialog steps.
        private static GameObject[] TutorialPages()
        {
            GameObject Step(string key, params Type[] components) => Prefabs.Create(key, new[] { typeof(RectTransform), typeof(ZenAutoInjecter) }.Concat(components).ToArray());
            var tutorial = Step("tutorialViewKey", typeof(TutorialView), typeof(TutorialPresenter), typeof(KeyGuideParent));
            var message = Step("tutorialMessageViewKey", typeof(TutorialMessageView), typeof(TutorialMessagePresenter), typeof(MessageWindow), typeof(KeyGuideParent), typeof(Image), typeof(TextMeshProUGUI), typeof(LocalizeString));
            Set(message.GetComponent<TutorialMessageView>(), ("stringTable", new LocalizedStringTable()));
            var keyGuide = Step("tutorialKeyGuideViewKey", typeof(TutorialKeyGuideView), typeof(TutorialKeyGuidePresenter));
            Wiring.Part(keyGuide, "KeyGuide", typeof(KeyGuide));
            var pages = new[] { tutorial, message, keyGuide, Step("tutorialTipsDialogViewKey", typeof(TutorialTipsDialogPageView), typeof(TutorialTipsDialogPresenter)) };
            Wiring.Part(tutorial, "tutorialSubContainerKey", typeof(PageContainer)).GetComponent<PageContainer>().AssetLoader = new PrefabLoader(pages);
            Array.ForEach(pages, page => Wiring.Wire(page));
            return pages;
        }

        // The HUD pages that the in-stage page's containers push, under their keys' values: each page prefab with its view, presenter
        // and the parts its fields hold (a gauge element, mission and message nodes, icons made from their prefabs).
        private static GameObject[] HudPages(ScriptableObject[] keys)
        {
            var inGame = keys.OfType<InGameKeyData>().Single();
            var missions = keys.OfType<MissionKeyData>().Single();
            var text = typeof(TextMeshProUGUI);
            var combo = Page<HitComboPageView, HitComboPresenter>(keys.OfType<ComboCounterKeyData>().Single().ComboCounterViewKey);
            Holds(combo, "canvasGroup", typeof(CanvasGroup), text);
            Set(combo, ("reachComboEffectPrefab", Wiring.Wire(Prefabs.Create("ReachCombo", typeof(RectTransform), text, typeof(DOTweenAnimation), typeof(EffectReachCombo))).GetComponent<EffectReachCombo>()));
            var element = Prefabs.Create("LifeGaugeElement", typeof(RectTransform), typeof(Image), text, typeof(DOTweenAnimation), typeof(LifeGauge), typeof(PlayerAbilitySlotView), typeof(PlayerLifeGaugeElement));
            Holds(element.GetComponent<PlayerLifeGaugeElement>(), "playerRawImage", typeof(RawImage));
            var life = Page<PlayerLifeGaugePageView, PlayerLifeGaugePresenter>(inGame.LifeGaugeViewKey);
            Set(life, ("prefab", Wiring.Wire(element).GetComponent<PlayerLifeGaugeElement>()));
            // A mission node: its texts and icons each on its own object, which the node shows or hides.
            var node = Prefabs.Create("MissionNode", typeof(RectTransform), typeof(CanvasGroup), typeof(Image), typeof(MissionNode)).GetComponent<MissionNode>();
            Set(node, ("root", node.transform));
            Holds(node, "localizeString", text, typeof(LocalizeString));
            Array.ForEach(new[] { "noDamageMissionText", "secretMissionText", "timeCountText", "countText" }, field => Holds(node, field, text));
            Array.ForEach(new[] { "itemIcon", "landmarkIcon", "closeLine" }, field => Holds(node, field, typeof(Image)));
            var mission = Page<MissionPageView, MissionPresenter>(missions.MissionViewKey, typeof(CanvasGroup));
            Set(mission, ("mainMissionNodePrefab", Wiring.Wire(node.gameObject).GetComponent<MissionNode>()), ("freeMissionNodePrefab", node));
            // Its notices' container with the started and succeeded notice pages.
            var notices = new[] { missions.MissionStatedNotificationViewKey, missions.MissionSuccessedNotificationViewKey }.Select(key =>
            {
                var notice = Prefabs.Create(key, typeof(RectTransform), typeof(MissionNotificationPageView)).GetComponent<MissionNotificationPageView>();
                Holds(notice, "notificationTypeTextLocalizeString", text, typeof(LocalizeString));
                Holds(notice, "localizeString", text, typeof(LocalizeString));
                Array.ForEach(new[] { "itemIcon", "landmarkIcon" }, field => Holds(notice, field, typeof(Image)));
                return notice.gameObject;
            }).ToArray();
            Wiring.Part(mission.gameObject, missions.MissionNotificationContainerKey, typeof(PageContainer)).GetComponent<PageContainer>().AssetLoader = new PrefabLoader(notices);
            var guide = Page<InGameMissionGuidMessageView, InGameMissionGuidMessagePresenter>(inGame.MissionGuidMessageViewKey);
            Set(guide, ("nodePrefab", Wiring.Wire(Prefabs.Create("GuidMessageNode", typeof(RectTransform), typeof(CanvasGroup), text, typeof(LocalizeString), typeof(MissionGuidMessageNode))).GetComponent<MissionGuidMessageNode>()));
            var boxes = Page<PresentBoxCounterView, PresentBoxCounterPresenter>(inGame.PresentBoxCounterViewKey);
            Set(boxes, ("prefab", Wiring.Wire(Prefabs.Create("TreasureIcon", typeof(RectTransform), typeof(Image), typeof(TreasureIcon))).GetComponent<TreasureIcon>()));
            var portalKeys = Page<PortalKeyCounterPageView, PortalKeyCounterPresenter>(inGame.PortalKeyCounterViewKey);
            // The portal keys' counter, the circle key's count always shown.
            Set(portalKeys, ("portalKeyCountViewPrefab", Wiring.Wire(Prefabs.Create("PortalKeyCount", typeof(RectTransform), typeof(Image), text, typeof(PortalKeyCountView))).GetComponent<PortalKeyCountView>()),
                ("portalKeyViewDataList", new List<PortalKeyViewData> { Make<PortalKeyViewData>(("fieldItemID", ItemID.Key_PortalKey_Circle), ("isShowDefault", true)) }));
            var boss = Page<BossLifeGaugePageView, BossLifeGaugePresenter>(inGame.BossLifeGaugeViewKey, typeof(CanvasGroup), text, typeof(LocalizeString));
            Holds(boss, "lifeGauge", typeof(Image), typeof(LifeGauge));
            var map = Page<StageMapPageView, StageMapPresenter>(inGame.StageMapViewKey, typeof(CanvasGroup));
            Holds(map, "playerPositionMarker", typeof(Image));
            // Its background, shown while the map is open.
            var background = Wiring.Part(map.gameObject, "BackGround");
            background.SetActive(false);
            Set(map, ("backGroundObject", background));
            Set(map, ("faceIconSpriteData", Make<PlayerFaceIconSpriteData>(("faceIcons", Enumerable.Range(1, 4).Select(player => new AssetReferenceSprite("Face" + player)).ToList()))));
            var score = Page<ScorePageView, ScorePresenter>(keys.OfType<ScoreKeyData>().Single().ScoreViewKey, text);
            return new Page[] { score, combo, life, mission, guide, boxes, portalKeys, boss, map }.Select(page => Wiring.Wire(page.gameObject)).ToArray();
        }

        // The HUD's data: a combo's jingle every ten hits, the players' UI colours, the life gauge's sprite for each max life up to ten
        // and its portrait's preview prefab (its camera and model parent).
        private static ScriptableObject[] HudAssets()
        {
            var colours = Enumerable.Range(0, 4).Select(player => Make<PlayerUIColorSetting>(("playerID", player), ("namePanelColor", Color.white), ("scoreColor", Color.white))).ToList();
            var spriteType = typeof(PlayerLifeGaugeSpriteData).GetNestedType("SpriteData", BindingFlags.NonPublic);
            var sprites = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(spriteType));
            Enumerable.Range(1, 10).ToList().ForEach(life => sprites.Add(Set(Activator.CreateInstance(spriteType, true), ("lifeValue", life), ("referenceSprite", new AssetReferenceSprite("LifeGauge" + life)))));
            var preview = Prefabs.Create("LifeGaugePreview", typeof(AnimancerTransitionHolder), typeof(LifeGaugePreview)).GetComponent<LifeGaugePreview>();
            Holds(preview, "lookAtCamera", typeof(Camera), typeof(LookAtCamera));
            Set(Wiring.Wire(preview.gameObject).GetComponent<LifeGaugePreview>(), ("previewLayerName", "Preview"));
            return new ScriptableObject[] { Make<HitComboSettings>(("specificComboCountForJignle", 10)), Make<PlayerUIColorData>(("playerUIColorSettings", colours)), Make<PlayerLifeGaugeSpriteData>(("spriteDataList", sprites)),
                Make<LifeGaugePreviewMasterData>(("lifeGaugePreviewPrefab", preview), ("textureSize", new Vector2Int(64, 64))) };
        }

        // A part of its own below the owner holding the given components, which the owner's field of that name links.
        private static GameObject Holds(Component owner, string field, params Type[] components)
        {
            var part = Wiring.Part(owner.gameObject, field, components);
            FieldInfo info = null;
            for (var type = owner.GetType(); info == null; type = type.BaseType)
            {
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            }
            Set(owner, (field, part.GetComponent(info.FieldType)));
            return part;
        }

        // A scene object with its parts and a virtual camera below it, linked as its file links them; it wakes when activated.
        private static GameObject Linked(Scene scene, string name, params Type[] components)
        {
            var holder = InScene(scene, new GameObject(name));
            holder.SetActive(false);
            Array.ForEach(components, type => holder.AddComponent(type));
            new GameObject(name + "Camera", typeof(CinemachineVirtualCamera), typeof(CinemachineConfiner), typeof(CinemachineCustomFramingTransposer)).transform.SetParent(holder.transform);
            return Wiring.Wire(holder);
        }

        // Area 1's spawn point of wave 1, that far ahead of its start and facing it, holding the given enemy prefab; the area's mission (the
        // stage's one) spawns the wave; StageCommon holds the snowball spawner that its enemies freeze into.
        protected void WaveEnemy(StageListData list, GameObject enemy, float ahead, int world = 1, int number = 1)
        {
            SceneHolds("StageCommon", scene => InScene(scene, Bound(typeof(SnowBallSpawner))), context: false);
            var point = new GameObject("SpawnPoint").AddComponent<EnemySpawnPoint>();
            point.transform.SetPositionAndRotation(new Vector3(0f, 0f, ahead), Quaternion.Euler(0f, 180f, 0f));
            Set(point, ("spawnObject", Make<EnemySpawnObject>(("enemyBehaviourPrefab", enemy.GetComponent<EnemyBehaviour>()))));
            SpawnPoints.Add(point);
            var structure = new StageStructure(world, number);
            structure.SetMissionDatas(new MissionData[] { new MissionDefeatAllEnemy(new StageMissionExcelRow { id = "DefeatAll", area = 1, missionType = "AreaMission", spawnWave = 1, isActiveOnStart = true }) });
            Serialized.Set(list, "stageStructureDatas", new[] { structure });
        }

        // What a boss area (the stage's area 1) holds: a floor under its start point and its wave's boss 6 ahead, made from the enemy
        // prefab (2 HP) with its UI model, whose life gauge shows once the status that the boss's spawn tree sets after landing is on.
        protected void Boss(StageListData list, int world = 1, int number = 1)
        {
            SceneHolds($"W{world}S{number}A1", Floor, context: false);
            var boss = ActorJobTests.EnemyPrefab(BossDamage);
            var shown = ScriptableObject.CreateInstance<EnemyStatusId>();
            Set(boss.AddComponent<BossEnemyUIModel>(), ("showLifeGaugeState", shown));
            var spawn = Field<BehaviourTree>(Field<BehaviourTreeInstantiator>(boss.GetComponent<EnemyBehaviour>(), "spawnBehavior"), "tree");
            ((CompositeNode)spawn.rootNode).children.Add(new ActionNode { behaviour = Set(spawn.gameObject.AddComponent<EnemyStatusSet>(), ("statusId", shown), ("statusEnabled", new FlexibleBool(true))) });
            WaveEnemy(list, boss, 6f, world, number);
        }

        // An area scene, its SceneContext a child of StageCommon's by its parent contract name; the area wakes once injected.
        protected void Area(string name, bool boss)
        {
            GameObject area = null;
            SceneHolds(name, scene =>
            {
                area = InScene(scene, new GameObject(name));
                area.SetActive(false);
                SpawnPoints.ForEach(point => point.transform.SetParent(area.transform));
                AreaParts(area, boss);
            }, made: _ => area.SetActive(true), parent: "StageCommon");
        }

        // An area's root as its scene or prefab holds it: AreaObject with its navigation graph, event scenes, BGM, wave and item spawners.
        protected static GameObject AreaParts(GameObject area, bool boss)
        {
            Array.ForEach(new[] { typeof(StageAreaScene), typeof(AstarPath), typeof(AreaEventSceneReference), typeof(BGMStarter), typeof(EnemyWaveSpawner), typeof(AreaItemSpawner) }, type => area.AddComponent(type));
            // Its navigation graph's bounds, which are the area's.
            area.GetComponent<AstarPath>().data.recastGraph.forcedBoundsSize = new Vector3(100f, 100f, 100f);
            Set(area.AddComponent<AreaObject>(), ("astarPath", area.GetComponent<AstarPath>()), ("areaEventSceneReference", area.GetComponent<AreaEventSceneReference>()), ("bgmStarter", area.GetComponent<BGMStarter>()), ("enemyWaveSpawner", area.GetComponent<EnemyWaveSpawner>()), ("startPoint", area.transform), ("isBossArea", boss));
            Set(area.GetComponent<AreaObject>(), ("itemSpawner", area.GetComponent<AreaItemSpawner>()));
            return area;
        }

    }
}
