/*
 * Tests the world hub end to end by booting the host's project container, switching off the boot
 * loader, filling the host's blank assets through serialized-field writes and starting a new game
 * whose pre-save event is recorded into saves. The helpers build a map scene by hand while it is
 * inactive: its installers, panels, player prefab, coins and pages. They then activate it so the
 * scene context injects everything before the objects wake. Every test except the display one
 * calls ShowMap to load map 1 and select the stage to resume. It then advances frames and asserts
 * panel looks, map states, saves, device joins, scene swaps and the screens shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Animancer;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Gardador.SBW.Host;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.Localization;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// The world hub as the program joins it: the project context the host builds, a new game, and the stage-select
    /// map scene with its installer, map, sequencer, panels and page.
    /// </summary>
    public class WorldJobTests : EngineTest
    {
        /// <summary>
        /// The project-wide container, read once after the boot build. Tests resolve host services
        /// from it, while map services come from the scene container that MapScene returns.
        /// </summary>
        private readonly DiContainer project;
        /// <summary>
        /// One entry per pre-save event of the new game: the unlocked stages as world-stage pairs
        /// joined by spaces, and the last-played stage. The first test expects ("1-1 1-2", (1, 1))
        /// after the intro and ("1-1 1-2", (1, 2)) after the stage start.
        /// </summary>
        private readonly List<(string unlocked, (int, int) lastPlayed)> saves = new List<(string, (int, int))>();

        public WorldJobTests()
        {
            // This static flag outlives a test instance, so it is cleared before each boot.
            SavefileService.initialized = false;
            // Builds the host's project context with the test input actions. The project container
            // is read only after this call.
            Boot.Build(Wiring.InputActions);
            // The boot load and its scene changes are the boot job's; here the game goes on from a new game.
            Object.FindObjectOfType<BootLoader>().enabled = false;
            project = ProjectContext.Instance.Container;
            // The blank assets the host binds get the data these jobs read: three worlds of three stages, two with a map.
            With(Wiring.ProjectAsset<StageListData>("stageListData"), ("lastWorld", 3), ("stageCountPerWorld", 3));
            // Select's index becomes each world's id, so the ids run 0 to 2. Every world is
            // unlocked by default, hides no world icon and gets its own effect prefab named by its
            // id.
            var worlds = new[] { "Map1", "Map2", "" }.Select((map, id) => With(new WorldData(), ("id", id), ("stageSelectMapKey", map), ("crestReferenceSprite", new AssetReferenceSprite("Crest")), ("isDefaultUnlock", true),
                ("worldMapButtonReferenceSprite", new AssetReferenceSprite("WorldButton")), ("worldPreviewImageSprite", new AssetReferenceSprite("WorldPreview")), ("hideWorldIconIDList", new List<int>()),
                ("effectPrefabReference", new AssetReferenceGameObject(Prefabs.Create("WorldEffect" + id).name))));
            // The list replaces the serialized world list on the very instance the project
            // container resolves, so every service reading it sees these three worlds.
            With(project.Resolve<WorldMasterData>(), ("worldDataList", worlds.ToList()));
            // Loading icons exist for worlds 1 and 2 only, named LoadingIcon1 and LoadingIcon2.
            // The stage start and the world swap assert these names on the loading view's image.
            var icons = new[] { 1, 2 }.Select(world => With(new LoadingScreenSprites(), ("world", world), ("icon", new AssetReferenceSprite("LoadingIcon" + world))));
            // screenData is a private field of the loading view under the screen service. It is
            // read by reflection and filled in place.
            With(Field(project.Resolve<ScreenService>().GetComponentInChildren<LoadingView>(), "screenData"), ("screenDatas", icons.ToArray()));
            // The players' default models, each found at its address, with the locomotion blend the map plays.
            var locomotion = With(new Float1ControllerTransitionAssetPair(), ("key", "Locomotion"),
                ("assetTransition", new Float1ControllerTransitionAsset.UnShared { Asset = ScriptableObject.CreateInstance<Float1ControllerTransitionAsset>() }));
            // And the clip a player plays when a stage starts.
            var start = With(new TransitionAssetPair(), ("key", "StageStart"), ("assetTransition", new ClipTransitionAsset.UnShared
            {
                Asset = With(ScriptableObject.CreateInstance<ClipTransitionAsset>(), ("transition", new ClipTransition { Clip = new AnimationClip() })),
            }));
            // One list is shared by every player model: the StageStart clip pair and the
            // Locomotion blend pair. StageStart matches the startAnimationKey given to the map
            // player in MapScene.
            var animations = With(ScriptableObject.CreateInstance<PlayerAnimationAssetList>(), ("assetPairs", new[] { start }), ("float1AssetPairs", new[] { locomotion }));
            // One model prefab per player slot, numbered 1 to MaxPlayerCount, each with its
            // Animator, model and accessory changer.
            var models = Enumerable.Range(1, PlayerInputAssigner.MaxPlayerCount).Select(player => Prefabs.Create("PlayerModel" + player, typeof(Animator), typeof(PlayerModel), typeof(PlayerAccessoryChanger)));
            // Each model gets the shared animation list, and its prefab name becomes the address
            // its default-model reference points to.
            With(Wiring.ProjectAsset<PlayerModelPrefabListData>("playerModelPrefabListData"),
                ("defaultModels", models.Select(model => With(model.GetComponent<PlayerModel>(), ("animationAssetList", animations)).name).Select(name => new AssetReferenceGameObject(name)).ToArray()));
            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();
            // One PlaylistController serves as the BGM player's bgm, intro and synchronized sound
            // effect controller alike.
            var playlist = new GameObject("BGMPlayer").AddComponent<PlaylistController>();
            With(playlist.gameObject.AddComponent<BGMPlayer>(), ("bgmController", playlist), ("introController", playlist), ("synchronizeSEController", playlist));
            // The subscription lives for the whole test, so every save the flow makes, intro or
            // stage start, adds one entry.
            Wiring.NewGame(project).OnBeforeSaveGameData.Subscribe(data => saves.Add((string.Join(" ", data.StageSelectMapUnlockConditions.Where(each => each.IsUnlocked).Select(each => each.World + "-" + each.Stage)), data.GetLastPlayedStage())));
        }

        /// <summary>
        /// Writes each named serialized field on target through Serialized.Set, in the given order.
        /// It returns the same target so objects can be built and filled inline.
        /// </summary>
        private static T With<T>(T target, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields)
            {
                Serialized.Set(target, field, value);
            }
            return target;
        }

        private static object Field(object target, string name)
        {
            // Type.GetField with Instance and NonPublic finds private fields declared on the
            // object's own type. If no field has that name it returns null and GetValue throws.
            // The installer data fields read this way hold ScriptableObjects created in MapScene,
            // so With on the result edits the object the installer holds.
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static T Child<T>(Transform parent, string name) where T : Component
        {
            // With a parent that is inactive, the new child is inactive in the hierarchy, so its
            // Awake waits until the root is activated.
            var child = new GameObject(name);
            child.transform.SetParent(parent);
            return child.AddComponent<T>();
        }

        /// <summary>
        /// Blocks the test on a UniTask by pumping the engine loop until the awaiter reports
        /// completion. GetResult then returns the value or rethrows the task's exception.
        /// </summary>
        private static T Run<T>(UniTask<T> task)
        {
            var awaiter = task.GetAwaiter();
            Wiring.RunUntil(() => awaiter.IsCompleted);
            return awaiter.GetResult();
        }

        // Map 1 loaded as the title loads it, with what its scene file would hold, built inactive so that the scene
        // context injects the objects before they wake.
        private (StageSelectPanel[] panels, DiContainer container) OpenMap()
        {
            Run(project.Resolve<IGameFlowService>().LoadSceneAsync<IGameFlowScene>("Map1", LoadSceneMode.Additive));
            // New GameObjects go into the active scene, so making Map1 active puts everything
            // MapScene creates inside Map1, and unloading Map1 later removes it.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Map1"));
            // The world map page is passed as an extra Main page only on this path; the map built
            // for world 2 in the swap test has none.
            return MapScene(1, pages: new[] { WorldMapPage() });
        }

        // The world map menu's page as its prefab holds it: the scroll of world buttons, an icon per world, the cursor, the name panel.
        private static GameObject WorldMapPage()
        {
            // The page carries its own multiplayer event system and UI input module beside its
            // view and presenter.
            var page = Prefabs.Create("WorldMapMenu", typeof(RectTransform), typeof(ZenAutoInjecter), typeof(LocalizeSprite), typeof(LocalizeString), typeof(TextMeshProUGUI), typeof(MultiplayerEventSystem),
                typeof(InputSystemUIInputModule), typeof(WorldMapMenuPageView), typeof(WorldMapMenuPresenter));
            var scroll = Wiring.Part(page, "Scroll", typeof(ScrollRect), typeof(HorizontalLayoutGroup), typeof(HorizontalScrollView));
            // The scroll rect needs a content RectTransform, so a Content child is made and
            // assigned.
            scroll.GetComponent<ScrollRect>().content = Wiring.Part(scroll, "Content").GetComponent<RectTransform>();
            // viewCount 3 equals the three worlds of the stage list.
            With(scroll.GetComponent<HorizontalScrollView>(), ("viewCount", 3));
            Wiring.Part(page, "Cursor", typeof(Image), typeof(WorldMapLocationCursor));
            Wiring.Part(page, "NamePanel", typeof(StageSelectPlayerNamePanel), typeof(Image), typeof(TextMeshProUGUI), typeof(KeyGuide));
            With(page.GetComponent<LocalizeSprite>(), ("spriteReference", new LocalizedSprite()));
            // The button prefab is kept as worldMapButtonPrefab. OpenWorldMap later collects the
            // spawned WorldMapButton children and takes index 1 for world 2 and index 2 for world
            // 3.
            var button = Wiring.Wire(Prefabs.Create("WorldMapButton", typeof(RectTransform), typeof(UIButton), typeof(Image), typeof(WorldMapButton)));
            // Icon ids 0 to 2 match the WorldData ids set in the constructor.
            With(page.GetComponent<WorldMapMenuPageView>(), ("worldIcons", Enumerable.Range(0, 3).Select(id => With(Wiring.Part(page, "WorldIcon" + id, typeof(WorldIcon)).GetComponent<WorldIcon>(), ("id", id))).ToList()),
                ("hiddenTomIcon", Wiring.Part(page, "HiddenTom", typeof(Image)).GetComponent<Image>()), ("worldMapButtonPrefab", button.GetComponent<WorldMapButton>()));
            // The prefab's name, WorldMapMenu, is the same string the installer's worldMapMenuKey
            // holds.
            return Wiring.Wire(page);
        }

        // What a world's map scene holds, built in the active scene as OpenMap describes; its installers' data and main pages may be added to.
        internal static (StageSelectPanel[] panels, DiContainer container) MapScene(int world, Action<GameObject> data = null, IEnumerable<GameObject> pages = null)
        {
            var root = new GameObject("Map");
            // The root stays inactive until the scene context has been added and activated, so
            // nothing under it wakes before injection. The activation order at the end of this
            // method depends on this.
            root.SetActive(false);
            // The MainCamera tag is what Camera.main looks for.
            Child<Camera>(root.transform, "Main Camera").tag = "MainCamera";
            var sequencer = Child<StageSelectMapSequencer>(root.transform, "Sequencer");
            // Three panels, stages 1 to 3, under the sequencer and so under the inactive root.
            var panels = Enumerable.Range(1, 3).Select(stage => Panel(sequencer.transform, world, stage)).ToArray();
            var director = sequencer.gameObject.AddComponent<PlayableDirector>();
            director.playableAsset = ScriptableObject.CreateInstance<OneSecondTimeline>();
            // Hold keeps the director on the timeline's last frame once the one second has played,
            // instead of stopping.
            director.extrapolationMode = DirectorWrapMode.Hold;
            // The sequencer plays it when the map needs it.
            director.playOnAwake = false;
            var boss = Child<StageSelectMapBossObject>(sequencer.transform, "Boss");
            With(boss, ("virtualCamera", Child<CinemachineVirtualCamera>(boss.transform, "BossCamera")));
            // The world number, the panels, the boss with its camera and a director wrapper around
            // the PlayableDirector are all set on the sequencer.
            With(sequencer, ("worldNumber", world), ("stageSelectPanels", panels), ("bossEnemyObject", boss), ("playableDirector", With(sequencer.gameObject.AddComponent<StageSelectMapPlayableDirector>(), ("playableDirector", director))));
            var map = Child<StageSelectMap>(root.transform, "StageSelectMap");
            // The first player starts at the map's own transform. Panels are looked up under the
            // sequencer, and there are no extra map objects.
            With(map, ("playerFirstPosition", map.transform), ("stageSelectPanelsRoot", sequencer.transform), ("stageSelectMapObjects", new GameObject[0]));
            // The map player, injected as it wakes; the model he wears is loaded by its address.
            var player = Prefabs.Create("MapPlayer", typeof(ZenAutoInjecter), typeof(NavMeshAgent), typeof(Rigidbody), typeof(CapsuleCollider), typeof(AnimancerTransitionHolder), typeof(StageSelectMapPlayer));
            player.tag = "Player";
            // moveSpeed is 5; the walking tests only require more than one unit of travel over 30
            // frames. startAnimationKey StageStart names the clip pair in the shared animation
            // list.
            With(player.GetComponent<StageSelectMapPlayer>(), ("agent", player.GetComponent<NavMeshAgent>()), ("rigidBody", player.GetComponent<Rigidbody>()), ("transitionHolder", player.GetComponent<AnimancerTransitionHolder>()),
                ("modelParent", Child<Transform>(player.transform, "Model")), ("showEffectRoot", player.transform), ("moveSpeed", 5f), ("startAnimationKey", "StageStart"), ("crown", With(Child<PlayerCrown>(player.transform, "Crown"), ("prefab", Prefabs.Create("CrownModel")))));
            var generator = Child<StageSelectMapPlayerGenerator>(root.transform, "Players");
            // The generator holds the map player as its prefab and a Cinemachine target group
            // under the root.
            With(generator, ("prefab", player.GetComponent<StageSelectMapPlayer>()), ("targetGroup", Child<CinemachineTargetGroup>(root.transform, "TargetGroup")));
            var bgm = Child<BGMStarter>(root.transform, "BGM");
            // The collection menu's treasure preview.
            var preview = Child<TreasurePreview>(root.transform, "TreasurePreview");
            // Zenject's ZenjectBinding makes the scene context bind these scene objects: the BGM
            // starter as its own type, and the generator and the treasure preview under all their
            // interfaces.
            foreach (var (component, bindType) in new (Component, ZenjectBinding.BindTypes)[] { (bgm, ZenjectBinding.BindTypes.Self), (generator, ZenjectBinding.BindTypes.AllInterfaces), (preview, ZenjectBinding.BindTypes.AllInterfaces) })
            {
                var binding = component.gameObject.AddComponent<ZenjectBinding>();
                binding.Components = new[] { component };
                binding.BindType = bindType;
            }
            // The hidden coins: one spawn point off the panels; the coin is loaded by its address.
            var coins = Child<HiddenSushiCoinPresenter>(root.transform, "HiddenSushiCoins");
            // The spawn point sits at x 5, off the panels, which lie along z at 3, 6 and 9.
            Child<HiddenSushiCoinSpawnPoint>(coins.transform, "SpawnPoint").transform.position = new Vector3(5f, 0f, 0f);
            // The coin reference holds CoinPrefab's name, the address it is loaded from.
            With(coins, ("hiddenSushiCoinPrefab", new AssetReferenceGameObject(CoinPrefab().name)));
            var main = Child<PageContainer>(root.transform, "Main");
            // The SubStageSelect container loads only the sub page, under the name the installer's
            // stage-select key data repeats below.
            Child<PageContainer>(root.transform, "SubStageSelect").AssetLoader = new PrefabLoader(SubStageSelectPage());

            var context = new GameObject("SceneContext");
            // The context object is inactive when SceneContext is added, so its Awake, and with it
            // the install, waits until the installers and their data are in place.
            context.SetActive(false);
            var installer = context.AddComponent<StageSelectMapInstaller>();
            // With the collection menu's installer, whose models the map players take.
            foreach (var each in new MonoInstaller[] { installer, context.AddComponent<CollectionInstaller>() })
            {
                // Every private field declared on the installer's own class is filled with a fresh
                // ScriptableObject of its type, so each test owns its own data objects. Fields
                // inherited from base classes are skipped by DeclaredOnly.
                foreach (var field in each.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(each, ScriptableObject.CreateInstance(field.FieldType));
                }
            }
            // Field reads the just-created data objects back, and With fills in what the map
            // reads.
            With(Field(installer, "stageSelectMapSettingData"), ("worldSymbolAnimationSetting", new WorldSymbolAnimationSetting()), ("firstWorldSymbolAnimationSetting", new WorldSymbolAnimationSetting()));
            With(Field(installer, "mainContainerKeyData"), ("mainPageContainerKey", "Main"));
            // Player colours are given by player id 0 to 3: red, blue, green, yellow. The first
            // test expects the pad's player, id 0, in red.
            With(Field(installer, "playerUIColorData"), ("playerUIColorSettings", new[] { Color.red, Color.blue, Color.green, Color.yellow }.Select((color, id) => With(new PlayerUIColorSetting(), ("playerID", id), ("namePanelColor", color))).ToList()));
            With(Field(installer, "worldMapMenuKeyData"), ("worldMapMenuKey", "WorldMapMenu"));
            // SubStageSelect serves as both the container key and the sub page key, matching the
            // container's and the sub page prefab's names. StageSelectMap matches the map page
            // prefab's name.
            With(Field(installer, "stageSelectKeyData"), ("stageSelectMapPageContainerKey", "SubStageSelect"), ("subStageViewKey", "SubStageSelect"), ("stageSelectMapViewKey", "StageSelectMap"));
            // The map page comes first, then any extra pages; when pages is null an empty array is
            // concatenated.
            main.AssetLoader = new PrefabLoader(new[] { MapPage() }.Concat(pages ?? new GameObject[0]));
            // The caller's hook sees the context before SceneContext is added, so installers or
            // data it adds are part of the install.
            data?.Invoke(context);
            // The context wakes first, installs and injects the scene. Only then does the root
            // wake, with its objects already injected.
            context.AddComponent<SceneContext>();
            context.SetActive(true);
            root.SetActive(true);
            // The panels and the scene container are returned, so tests resolve map services from
            // the scene rather than the project.
            return (panels, context.GetComponent<SceneContext>().Container);
        }

        private static StageSelectPanel Panel(Transform parent, int world, int stage)
        {
            var panel = Child<StageSelectPanel>(parent, "Panel" + stage);
            // Its trigger that the leader walks onto; the panels lie three units apart, off the map's origin.
            panel.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            // z = 3 × stage puts stages 1, 2 and 3 at z 3, 6 and 9.
            panel.transform.position = new Vector3(0f, 0f, 3f * stage);
            // One child model per StageSelectPanelType value, named after the value; Look later
            // reads which of them is active.
            var looks = Enum.GetValues(typeof(StageSelectPanelType)).Cast<StageSelectPanelType>()
                .Select(type => With(new StageSelectPanel.PanelModelData(), ("panelType", type), ("model", Child<Transform>(panel.transform, type.ToString()).gameObject)));
            // The panel's open tween sits on the panel object itself.
            With(panel, ("world", world), ("stage", stage), ("panelModelDataList", looks.ToList()), ("virtualCamera", Child<CinemachineVirtualCamera>(panel.transform, "PanelCamera")), ("panelOpenAnimation", panel.gameObject.AddComponent<DOTweenAnimation>()));
            foreach (var name in new[] { "panelActiveEffect", "panelOpenEffect" })
            {
                // Both effect fields get a particle player with an empty particle list.
                With(panel, (name, With(Child<ParticlePlayer>(panel.transform, name), ("particles", new ParticleSystem[0]))));
            }
            return panel;
        }

        // A hidden coin as its prefab holds it: a trigger sphere, a sparkle, a hidden model with its tween and a hidden disappear effect.
        private static GameObject CoinPrefab()
        {
            var coin = Prefabs.Create("HiddenSushiCoin", typeof(SphereCollider), typeof(ParticleSystem), typeof(HiddenSushiCoin));
            // The trigger collider is the one the coin test expects to be disabled after pickup
            // and after reload.
            coin.GetComponent<SphereCollider>().isTrigger = true;
            var model = Child<DOTweenAnimation>(coin.transform, "CoinModel");
            var disappear = Child<Transform>(coin.transform, "DisappearEffect").gameObject;
            // The disappear effect starts inactive.
            disappear.SetActive(false);
            With(coin.GetComponent<HiddenSushiCoin>(), ("triggerCollider", coin.GetComponent<SphereCollider>()), ("sparkleEffect", coin.GetComponent<ParticleSystem>()),
                ("coinModel", model.gameObject), ("coinTweenAnimation", model), ("disappearEffect", disappear));
            return coin;
        }

        private static string Look(StageSelectPanel panel)
        {
            // Single throws unless exactly one look child is active, so a panel that shows no
            // look, or several, fails the test too.
            return Enum.GetNames(typeof(StageSelectPanelType)).Single(name => panel.transform.Find(name).gameObject.activeSelf);
        }

        // The map's page: the world name and the stage confirmation on one canvas, sharing its image, text and group.
        private static GameObject MapPage()
        {
            var page = Prefabs.Create("StageSelectMap", typeof(RectTransform), typeof(ZenAutoInjecter), typeof(Canvas), typeof(CanvasGroup), typeof(LocalizeString), typeof(LocalizeSprite), typeof(KeyGuideFollowTarget),
                typeof(WorldNameView), typeof(MiniStageConfirmationView), typeof(StageSelectMapPageView), typeof(StageSelectMapPresenter));
            var (group, image, text) = (page.GetComponent<CanvasGroup>(), page.GetComponent<Image>(), page.GetComponent<TextMeshProUGUI>());
            With(page.GetComponent<LocalizeSprite>(), ("spriteReference", new LocalizedSprite()));
            // The key guide follows the page's one canvas group, and the mini confirmation view is
            // given the same guide.
            With(page.GetComponent<KeyGuideFollowTarget>(), ("canvasGroup", group));
            With(page.GetComponent<WorldNameView>(), ("frameImage", image), ("crestImage", image), ("hiddenTomIcon", image), ("treasureCountText", text), ("canvasGroup", group),
                ("worldNameLocalizeSprite", page.GetComponent<LocalizeSprite>()), ("worldNumberLocalize", page.GetComponent<LocalizeString>()));
            With(page.GetComponent<MiniStageConfirmationView>(), ("canvasGroup", group), ("stageImage", image), ("stageNumText", text), ("hiScoreCountText", text),
                ("treasureIconsRoot", page.transform), ("keyGuide", page.GetComponent<KeyGuideFollowTarget>()));
            // The page view joins the two sub-views, and the presenter drives the page view, all
            // on one object.
            With(page.GetComponent<StageSelectMapPageView>(), ("worldNameView", page.GetComponent<WorldNameView>()), ("miniStageConfirmationView", page.GetComponent<MiniStageConfirmationView>()));
            With(page.GetComponent<StageSelectMapPresenter>(), ("pageView", page.GetComponent<StageSelectMapPageView>()));
            return page;
        }

        // The map's sub page as its prefab holds it: four players' name panels and the controller tips panel, each a frame with name and join texts and a join key guide.
        private static GameObject SubStageSelectPage()
        {
            var page = Prefabs.Create("SubStageSelect", typeof(RectTransform), typeof(ZenAutoInjecter), typeof(TextMeshProUGUI), typeof(LocalizeString), typeof(SubStageSelectPageView), typeof(SubStageSelectPresenter));
            // Five identical name panels are built: the first four become the player slots and the
            // fifth the controller tips panel.
            var panels = Enumerable.Range(0, 5).Select(index =>
            {
                var panel = Wiring.Part(page, "NamePanel" + index, typeof(Image), typeof(StageSelectPlayerNamePanel));
                // JoinKeyGuide holds a Key text child, which Shown reads as the join key.
                Wiring.Part(Wiring.Part(panel, "JoinKeyGuide", typeof(KeyGuide)), "Key", typeof(TextMeshProUGUI));
                // joinFrameColor is white, the frame colour the first test expects on free slots.
                return With(panel.GetComponent<StageSelectPlayerNamePanel>(), ("userNameTexts", Wiring.Part(panel, "Name", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()),
                    ("joinTexts", Wiring.Part(panel, "Join", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>()), ("joinFrameColor", Color.white), ("duration", 0.2f));
            }).ToList();
            With(page.GetComponent<SubStageSelectPageView>(), ("playerNamePanels", panels.Take(4).ToList()), ("controllerConnectionTipsPanel", panels[4]));
            With(page.GetComponent<SubStageSelectPresenter>(), ("pageView", page.GetComponent<SubStageSelectPageView>()));
            return Wiring.Wire(page);
        }

        // A name panel as shown: its frame colour, its name (if shown) and its join key guide (if shown).
        private static (Color, string, string) Shown(StageSelectPlayerNamePanel panel)
        {
            // The guide is searched including inactive children, so a hidden guide still resolves
            // and reads as null instead of failing.
            var (name, guide) = (panel.transform.Find("Name").GetComponent<TextMeshProUGUI>(), panel.GetComponentInChildren<KeyGuide>(true));
            // The name counts as shown only while its text component is enabled.
            return (panel.GetComponent<Image>().color, name.enabled ? name.text : null, guide.gameObject.activeSelf ? guide.GetComponentInChildren<TextMeshProUGUI>().text : null);
        }

        // The stage to resume is selected and the map shown as the title's continue does. The map's players come from the
        // map's join; with no device joined yet there are none.
        private (StageSelectPanel[] panels, IStageSelectMapStateSetter state, DiContainer map) ShowMap(bool fromTitle)
        {
            var (panels, map) = OpenMap();
            // Two frames pass after the scene is built before the stage is selected.
            Frames(2);
            var selected = project.Resolve<ISelectedStageModelSetter>();
            // The stage comes from the save data each test set up. In the first test, with
            // progress at 1-2 and 1-1 cleared, stage 2 ends up selected.
            var (world, stage) = selected.CalculateStageAtSaveData();
            selected.SelectedStage(world, stage);
            // fromTitle true is the title's continue. False is a return, for which the return
            // tests expect no intro and no save.
            selected.ShowStageSelectMapUI(fromTitle);
            // The state setter is resolved from the map's scene container.
            return (panels, map.Resolve<IStageSelectMapStateSetter>(), map);
        }

        [Fact]
        public void TheTitlesContinuePlaysTheWorldIntroOnceUnlocksTheReachedStageSavesAndSelectsItThenASubmitLoadsTheStageAndSavesItAsLastPlayed()
        {
            // Progress reaches 1-2 while 1-1 is cleared, last cleared and last played, so stage 2
            // is reached but not yet unlocked on the map.
            project.Resolve<IGameProgressSetter>().SetProgress(1, 2);
            project.Resolve<IStageConditionRepository>().GetCondition(1, 1).SetClearCount(1);
            project.Resolve<ISaveDataHolder>().GameSave.SetLastClearedStage(1, 1);
            project.Resolve<ISaveDataHolder>().GameSave.SetLastPlayedStage(1, 1);
            var unlocks = project.Resolve<IStageSelectMapUnlockConditionRepository>();
            // Adds a Japanese MenuText entry with a {0}P format, from which the sub page's "1P"
            // name is formed.
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.StandInAdd("ja", "MenuText", "Option_User_Name", "{0}P");

            var (panels, state, map) = ShowMap(true);
            // Thirty frames in, the intro is still running: stage 2 still looks locked, the intro
            // is not marked done and nothing has been saved.
            Frames(30);
            Assert.Equal(new[] { "Clear", "Lock", "Lock" }, panels.Select(Look));
            Assert.False(unlocks.IsIntroductionDone(1));
            Assert.Empty(saves);
            // After 300 more frames the intro has finished, stage 2 is unlocked, and exactly one
            // save has been made with 1-1 still last played.
            Frames(300);
            Assert.Equal(StageSelectMapState.Playing, state.Current.Value);
            Assert.Equal(new[] { "Clear", "Unlock", "Lock" }, panels.Select(Look));
            Assert.True(unlocks.IsIntroductionDone(1));
            Assert.Equal(new[] { ("1-1 1-2", (1, 1)) }, saves);
            Assert.Equal(new[] { false, true, false }, panels.Select(panel => panel.IsSelected));

            // The pad joins at stage 1's panel; its player walks onto the selected stage 2 and presses Submit there.
            Wiring.RunUntil(() => !project.Resolve<SaveLoadEvent>().Busying);
            ActorJobTests.Press(Gamepad.current.buttonSouth, 10);
            // The sub page shows the pad's player's name in his colour, and on the free panels the keyboard's join key.
            var namePanels = (List<StageSelectPlayerNamePanel>)Field(Object.FindObjectOfType<SubStageSelectPageView>(), "playerNamePanels");
            Assert.Equal(new[] { (Color.red, "1P", (string)null) }.Concat(Enumerable.Repeat((Color.white, (string)null, "[z]"), 3)), namePanels.Select(Shown));
            // Stick up for 36 frames walks the player in +z from stage 1 at z 3 toward stage 2 at
            // z 6.
            Gamepad.current.leftStick.StandInSet(new Vector2(0f, 1f));
            Frames(36);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);
            Frames(5);
            // After the stick is released, the selection is still stage 2.
            Assert.Equal(new[] { false, true, false }, panels.Select(panel => panel.IsSelected));
            // Submit on the selected panel puts the map in StageStart at once.
            ActorJobTests.Press(Gamepad.current.buttonSouth, 2);
            Assert.Equal(StageSelectMapState.StageStart, state.Current.Value);
            // The sub page is popped before the stage loads.
            Frames(3);
            Assert.Empty(PageContainer.Find("SubStageSelect").Pages);
            // Waits for the second save, the one the stage start makes. It keeps the unlocks and
            // records 1-2 as last played.
            Wiring.RunUntil(() => saves.Count == 2 && !project.Resolve<SaveLoadEvent>().Busying);
            Assert.Equal(("1-1 1-2", (1, 2)), saves[1]);
            // Map1 is unloaded and StageCommon loaded behind a closed iris, its scale zero, and
            // the loading screen showing world 1's icon.
            Assert.False(SceneManager.GetSceneByName("Map1").IsValid());
            Assert.True(SceneManager.GetSceneByName("StageCommon").isLoaded);
            var screen = project.Resolve<ScreenService>();
            Assert.Equal(Vector3.zero, screen.GetComponentInChildren<IrisShotController>().transform.localScale);
            Assert.True(screen.Loading.IsActive);
            Assert.Equal("LoadingIcon1", screen.GetComponentInChildren<LoadingView>().GetComponent<Image>().sprite.name);
        }

        [Theory]
        [InlineData(false, "Clear")]
        [InlineData(true, "WindaClear")]
        public void OnAReturnAStageReachedButAlreadyClearedUnlocksWithItsClearLookWithoutIntroAnimationOrSave(bool withWinda, string look)
        {
            // Progress stays at 1-1 while 1-1 is already cleared, so the reached stage is itself
            // cleared.
            project.Resolve<IGameProgressSetter>().SetProgress(1, 1);
            var cleared = project.Resolve<IStageConditionRepository>().GetCondition(1, 1);
            cleared.SetClearCount(1);
            // This flag picks the look: WindaClear when true, Clear otherwise.
            cleared.SetIsSucceededWithWinda(withWinda);
            project.Resolve<ISaveDataHolder>().GameSave.SetLastPlayedStage(1, 1);

            // A return runs no intro, so ten frames are enough to reach Playing.
            var (panels, state, _) = ShowMap(false);
            Frames(10);
            Assert.Equal(StageSelectMapState.Playing, state.Current.Value);
            Assert.Equal(new[] { look, "Lock", "Lock" }, panels.Select(Look));
            var unlocks = project.Resolve<IStageSelectMapUnlockConditionRepository>();
            Assert.True(unlocks.GetUnlockCondition(1, 1).IsUnlocked);
            // The unlock is applied without the intro flag and without a save.
            Assert.False(unlocks.IsIntroductionDone(1));
            Assert.Empty(saves);
        }

        [Fact]
        public void OnAReturnToAPassedWorldsMapEveryStageIsUnlockedWithItsClearLookAndTheLastPlayedOneSelected()
        {
            // World 1 passed: its stages cleared and progress at 2-1; stage 1-2 played last.
            for (var stage = 1; stage <= 3; stage++)
            {
                project.Resolve<IStageConditionRepository>().GetCondition(1, stage).SetClearCount(1);
            }
            project.Resolve<IGameProgressSetter>().SetProgress(2, 1);
            project.Resolve<ISaveDataHolder>().GameSave.SetLastClearedStage(1, 3);
            project.Resolve<ISaveDataHolder>().GameSave.SetLastPlayedStage(1, 2);

            // Last played 1-2 is what gets selected here, so the middle panel is selected although
            // world 2 is reached.
            var (panels, state, _) = ShowMap(false);
            Frames(10);
            Assert.Equal(StageSelectMapState.Playing, state.Current.Value);
            Assert.Equal(new[] { "Clear", "Clear", "Clear" }, panels.Select(Look));
            var unlocks = project.Resolve<IStageSelectMapUnlockConditionRepository>();
            Assert.True(unlocks.GetUnlockCondition(1, 2).IsUnlocked && unlocks.GetUnlockCondition(1, 3).IsUnlocked);
            Assert.Equal(new[] { false, true, false }, panels.Select(panel => panel.IsSelected));
        }

        // With the given world reached, the pad joins the shown map and its Select opens the world map menu: its world buttons.
        // Progress reaches a world only once every stage of the worlds before it is cleared.
        private IWorldMapButton[] OpenWorldMap(int reached)
        {
            // Clears every stage of each world before reached; for reached 3 that is worlds 1 and
            // 2. Progress is set only after these clears.
            for (var world = 1; world < reached; world++)
            {
                for (var stage = 1; stage <= 3; stage++)
                {
                    project.Resolve<IStageConditionRepository>().GetCondition(world, stage).SetClearCount(1);
                }
            }
            project.Resolve<IGameProgressSetter>().SetProgress(reached, 1);
            // Three hundred frames let the continue's intro run its course before the pad joins.
            Frames(300);
            // South joins the pad, then Select opens the menu; five frames let the buttons spawn.
            ActorJobTests.Press(Gamepad.current.buttonSouth, 10);
            ActorJobTests.Press(Gamepad.current.selectButton, 2);
            Frames(5);
            // The buttons come back in child order.
            return Object.FindObjectOfType<WorldMapMenuPageView>().GetComponentsInChildren<WorldMapButton>();
        }

        [Fact]
        public void PickingWorldTwoOnTheWorldMapSwapsTheMapSceneBehindTheFadeAndLoadingScreenAndShowsTheNewMap()
        {
            var (_, state, map) = ShowMap(true);
            var buttons = OpenWorldMap(2);
            Assert.Equal(StageSelectMapState.WorldMapMenu, state.Current.Value);
            var worldMap = map.Resolve<IWorldMapMenuModel>();
            var selected = project.Resolve<ISelectedStageModelSetter>();
            var shown = new List<bool>();
            // Records, each time the map UI is shown, whether the world name is forced. The swap
            // is expected to record exactly one false.
            selected.OnShowStageSelectMapUI.Subscribe(_ => shown.Add(selected.IsForciblyShowWorldName));

            // Map 2's scene file holds its map as map 1's does; its objects wake as the scene activates.
            IStageSelectMapStateSetter newState = null;
            StageSelectPanel[] newPanels = null;
            // The handler checks the scene name because other scene loads fire the same event.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> mapTwo = (scene, _) =>
            {
                if (scene.name == "Map2")
                {
                    SceneManager.SetActiveScene(scene);
                    var (panels, container) = MapScene(2);
                    (newPanels, newState) = (panels, container.Resolve<IStageSelectMapStateSetter>());
                }
            };
            // The handler is added just before the submit and removed once loading ends, so later
            // loads in the test build no second map.
            SceneManager.sceneLoaded += mapTwo;

            ((UIButton)buttons[1].Button).OnSubmit(null);
            // Two frames after submitting world 2's button, the menu model reports the swap under
            // way.
            Frames(2);
            Assert.True(worldMap.IsLoading);
            Wiring.RunUntil(() => !worldMap.IsLoading);
            SceneManager.sceneLoaded -= mapTwo;
            Assert.False(worldMap.IsLoading);
            Assert.False(SceneManager.GetSceneByName("Map1").IsValid());
            Assert.True(SceneManager.GetSceneByName("Map2").isLoaded);
            // World 2 is selected at its stage 1.
            Assert.Equal((2, 1), (selected.World, selected.Stage));
            var screen = project.Resolve<ScreenService>();
            // Both fade and loading screen are still up, showing world 2's icon, and LoadingFaster
            // is off.
            Assert.True(screen.Fade.IsActive && screen.Loading.IsActive);
            Assert.Equal("LoadingIcon2", screen.GetComponentInChildren<LoadingView>().GetComponent<Image>().sprite.name);
            Assert.False(LoadingFaster.IsEnabled);
            Assert.Equal(new[] { false }, shown);
            // Three hundred more frames bring the new map to Playing.
            Frames(300);
            Assert.Equal(StageSelectMapState.Playing, newState.Current.Value);
            // The pad's player stands on the new map's selected stage 1 panel.
            Assert.Equal(newPanels[0].transform.position, Object.FindObjectOfType<StageSelectMapPlayer>().transform.position);
        }

        [Fact]
        public void AWorldWithoutAMapIsRefusedAndNothingLoads()
        {
            ShowMap(true);
            var buttons = OpenWorldMap(3);
            var selected = project.Resolve<ISelectedStageModelSetter>();

            ((UIButton)buttons[2].Button).OnSubmit(null);
            // Thirty frames after submitting the third world's button, the map, the selection and
            // the fade are all unchanged.
            Frames(30);
            Assert.True(SceneManager.GetSceneByName("Map1").isLoaded);
            Assert.Equal((1, 1), (selected.World, selected.Stage));
            Assert.False(project.Resolve<IScreenService>().Fade.IsActive);
        }

        [Fact]
        public void OnTheMapAPadsSouthAndAKeyboardsZJoinTheFreeSlotsAndALostPadLeavesAndRejoinsItsSlot()
        {
            var (_, _, map) = ShowMap(true);
            Frames(300);
            // The input assigner is resolved from the project, the player list from the map scene.
            var assigner = project.Resolve<PcPlayerInputAssigner>();
            var players = map.Resolve<IStageSelectMapPlayerList>();
            var pad = Gamepad.current;
            // Before any press, the pad is listed as unregistered and the map has no players.
            Assert.Contains(pad, assigner.GetUnregisteredDevices());
            Assert.Empty(players.Players);

            // The pad presses first and takes slot 0; the keyboard's Z then takes slot 1.
            pad.buttonSouth.StandInPress();
            Frames(5);
            Keyboard.current.zKey.StandInPress();
            Frames(5);
            // Slots are read through the static TryGetDeviceForSlot, and the control scheme names
            // tell the pad from the keyboard and mouse.
            Assert.Equal(new[] { "Gamepad", "Keyboard&Mouse" }, new[] { 0, 1 }.Select(slot => PcPlayerInputAssigner.TryGetDeviceForSlot(slot).currentControlScheme));
            Assert.Equal(pad, PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices.Single());
            Assert.Equal(Keyboard.current, PcPlayerInputAssigner.TryGetDeviceForSlot(1).devices.Single());
            Assert.DoesNotContain(pad, assigner.GetUnregisteredDevices());
            Assert.Equal(new[] { 0, 1 }, players.Players.Select(player => player.Index).OrderBy(index => index));

            // GetAssingedCount counts two once both have joined.
            Assert.Equal(2, assigner.GetAssingedCount());

            // Removing the pad empties slot 0 and removes its map player, leaving only slot 1's.
            InputSystem.RemoveDevice(pad);
            Frames(5);
            Assert.Empty(PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices);
            Assert.Equal(new[] { 1 }, players.Players.Select(player => player.Index));
            Assert.Equal(1, assigner.GetAssingedCount());

            // Adding the same device back returns it to slot 0 without a press.
            InputSystem.AddDevice(pad);
            Frames(5);
            Assert.Equal(pad, PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices.Single());
            Assert.Equal(new[] { 0, 1 }, players.Players.Select(player => player.Index).OrderBy(index => index));
            // A pad back in its slot is not joinable again.
            Assert.DoesNotContain(pad, assigner.GetUnregisteredDevices());
        }

        [Fact]
        public void ALostPadWhoseSlotWasTakenMeanwhileDoesNotRejoinItButJoinsAFreeOneOnItsSouth()
        {
            var (_, _, map) = ShowMap(true);
            Frames(300);
            var first = Gamepad.current;
            // The first pad joins slot 0 and is removed; a second pad's south then takes the freed
            // slot 0.
            first.buttonSouth.StandInPress();
            Frames(5);
            InputSystem.RemoveDevice(first);
            var second = InputSystem.AddDevice<Gamepad>();
            second.buttonSouth.StandInPress();
            Frames(5);
            Assert.Equal(second, PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices.Single());

            // The first pad comes back to a taken slot, so slot 1 stays empty and the pad is
            // listed as joinable again.
            InputSystem.AddDevice(first);
            Frames(5);
            Assert.Empty(PcPlayerInputAssigner.TryGetDeviceForSlot(1).devices);
            Assert.Contains(first, project.Resolve<PcPlayerInputAssigner>().GetUnregisteredDevices());
            // A fresh press, after a release, joins it to the free slot 1.
            first.buttonSouth.StandInRelease();
            Frames(2);
            first.buttonSouth.StandInPress();
            Frames(5);
            Assert.Equal(first, PcPlayerInputAssigner.TryGetDeviceForSlot(1).devices.Single());
            Assert.Equal(new[] { 0, 1 }, map.Resolve<IStageSelectMapPlayerList>().Players.Select(player => player.Index).OrderBy(index => index));
        }

        // The map shown and the one map player that the press joined.
        private StageSelectMapPlayer JoinedPlayer(UnityEngine.InputSystem.Controls.ButtonControl join)
        {
            var (_, _, map) = ShowMap(true);
            Frames(300);
            join.StandInPress();
            Frames(10);
            // Single fails unless exactly one player joined.
            return (StageSelectMapPlayer)map.Resolve<IStageSelectMapPlayerList>().Players.Single();
        }

        // A joined player wears his default model, found at its address, and walks on the map where the stick points.
        [Fact]
        public void AJoinedPlayerWearsTheModelAtItsAddressAndWalksOnTheMapWhereTheStickPoints()
        {
            var player = JoinedPlayer(Gamepad.current.buttonSouth);
            // A PlayerModel under the player shows that the default model was loaded from its
            // address.
            Assert.NotNull(player.GetComponentInChildren<PlayerModel>());
            var start = player.transform.position;

            // Stick up is +z on the map: after 30 frames the player has moved more than one unit
            // in z, and not at all in x or y to three decimal places.
            Gamepad.current.leftStick.StandInSet(new Vector2(0f, 1f));
            Frames(30);
            var moved = player.transform.position - start;
            Assert.True(moved.z > 1f);
            Assert.Equal(0f, moved.x, 3);
            Assert.Equal(0f, moved.y, 3);
        }

        // A keyboard player walks while D is held and stops when it is let go.
        [Fact]
        public void AKeyboardPlayerWalksWithDAndStopsWhenItIsLetGo()
        {
            var player = JoinedPlayer(Keyboard.current.zKey).transform;
            var start = player.position;

            // D held for 30 frames walks in +x.
            Keyboard.current[Key.D].StandInPress();
            Frames(30);
            Keyboard.current[Key.D].StandInRelease();
            Frames(2);
            // The position two frames after release must stay the same through 60 more frames, so
            // the player does not coast.
            var stopped = player.position;
            Frames(60);

            Assert.True(stopped.x - start.x > 1f);
            Assert.Equal(stopped, player.position);
        }

        [Fact]
        public void TheStartKeepsTheDisplayWhenNothingIsSavedAndAppliesTheCommittedDisplaySettingAtTheNextStart()
        {
            // With nothing saved, the boot keeps the starting display: 1920×1080, full-screen
            // window, vSync count 1.
            Assert.Equal((1920, 1080, FullScreenMode.FullScreenWindow, 1), (Screen.width, Screen.height, Screen.fullScreenMode, QualitySettings.vSyncCount));
            // Commits 1280×720 windowed without vsync to the prefs.
            project.Resolve<DisplaySettingManager>().CommitSettingToPref(new DisplaySettingState { resolution = new Vector2Int(1280, 720), fullscreenMode = FullScreenMode.Windowed, vsync = false });

            // Resetting the engine loop and booting again is a fresh start, at which the committed
            // setting is applied and vsync false becomes vSyncCount 0.
            EngineLoop.Reset();
            Boot.Build(Wiring.InputActions);
            Assert.Equal((1280, 720, FullScreenMode.Windowed, 0), (Screen.width, Screen.height, Screen.fullScreenMode, QualitySettings.vSyncCount));
            // The manager is resolved from ProjectContext.Instance again after the reboot, not
            // through the project field.
            var display = ProjectContext.Instance.Container.Resolve<DisplaySettingManager>();
            Assert.False(display.IsDisplayResolutionDirty(display.ReadSettingFromPref()));
        }

        /// <summary>
        /// A minimal timeline for the map's director: one second long, and its playable is
        /// Playable.Null, so only its duration reaches the director.
        /// </summary>
        private sealed class OneSecondTimeline : PlayableAsset
        {
            public override double duration => 1d;

            public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
        }

        // A joined player at a hidden coin presses Submit and gets one of its amounts; the coin is saved as taken in its
        // world, and a map opened after loading that save does not show it.
        [Fact]
        public void APlayerAtAHiddenCoinPressingSubmitGetsItsCoinsAndTheSavedCoinIsNotShownOnTheReloadedMap()
        {
            var (_, _, map) = ShowMap(true);
            Frames(300);
            var pad = Gamepad.current;
            pad.buttonSouth.StandInPress();
            Frames(10);
            // South is released so that the next press on it is a new press.
            pad.buttonSouth.StandInRelease();
            var coin = Object.FindObjectOfType<HiddenSushiCoin>();
            ((IStageSelectMapPlayerSetter)map.Resolve<IStageSelectMapPlayerList>().Players.Single()).SetPosition(coin.transform.position);
            // Five frames after the joined player is moved straight onto the coin through its
            // setter, rather than walked there.
            Frames(5);
            var counted = new List<(int, int)>();
            // Subscribed before the pickup so its single event is caught; the expected pair is (0,
            // the holder's count after the pickup).
            map.Resolve<IStageSelectSushiCoinCounterObserver>().OnAddCoin().Subscribe(counted.Add);

            pad.buttonSouth.StandInPress();
            Frames(5);
            var coins = project.Resolve<ISushiCoinHolder>().Count.Value;
            Assert.Contains(coins, new[] { 10, 20, 50, 100 });
            Assert.Equal(new[] { (0, coins) }, counted);
            // The coin's trigger is off after pickup.
            Assert.False(coin.GetComponent<SphereCollider>().enabled);

            var saveLoad = project.Resolve<ISaveLoadEventSetter>();
            string saved = null;
            // Captures the coin part of the save as JSON when the save is written.
            saveLoad.OnBeforeSaveGameData.Subscribe(data => saved = JsonUtility.ToJson(data.HiddenSushiCoinAcquiredSaveData));
            // Saving waits until any save already running is done.
            Wiring.RunUntil(() => !saveLoad.Busying);
            Assert.True(saveLoad.Save());
            Wiring.RunUntil(() => saved != null && !saveLoad.Busying);
            // World 1, and coin id 0 from the only spawn point.
            Assert.Equal("{\"worldNo\":1,\"acquiredIds\":[0]}", saved);
            // The save is loaded back, Map1 is unloaded and the map shown again. The rebuilt coin,
            // restored from that save, has its trigger off.
            Assert.True(saveLoad.Load());
            Wiring.RunUntil(() => !saveLoad.Busying);
            var unload = project.Resolve<IGameFlowService>().UnloadSceneAsync("Map1").GetAwaiter();
            Wiring.RunUntil(() => unload.IsCompleted);
            ShowMap(true);
            Frames(300);
            Assert.False(Object.FindObjectOfType<HiddenSushiCoin>().GetComponent<SphereCollider>().enabled);
        }
    }
}
