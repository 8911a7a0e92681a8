/*
 * Drives the game's front end past boot, from the warning and logo splash through the first
 * difficulty choice to the title's difficulty page and file select, on the project context that
 * Boot.Build makes. Each test calls Start first, because the static helpers resolve from
 * ProjectContext.Instance and fail without it. It then builds the scene's objects by hand: Prefab
 * and Fill give each view the parts a prefab would hold, and OpenScene adds the installer and
 * SceneContext. Finally it runs frames until a condition holds and checks the page stack, the
 * modals, the save slots, the save files and the active scene. Most waits end when the save
 * system's Busying flag clears, so one save or load finishes before the next starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Gardador.SBW.Host;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;
using static UnityEngine.StandIn.Serialized;
using Object = UnityEngine.Object;

namespace Gardador.SBW.Tests
{
    // After boot: warnings and logos, first difficulty, the title's difficulty page and file select. The project context is the host's; a scene holds what its file and prefabs would.
    public class FlowJobTests : EngineTest
    {
        /// <summary>
        /// This one name serves as the page container's GameObject name and as the key given to
        /// MainContainerKeyData, so PageContainer.Find and the installer reach the same object.
        /// </summary>
        private const string MainPages = "MainPageContainer";
        /// <summary>
        /// DeclaredOnly makes each GetFields call return one class's own fields, so Fill walks the
        /// base types itself and sees each level once.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Fields of these types get a child object of their own in Fill. RectTransform is listed
        /// so that such a field gets the child's transform, not the owner's.
        /// </summary>
        private static readonly Type[] PartTypes = { typeof(Graphic), typeof(Selectable), typeof(ScrollRect), typeof(LayoutGroup), typeof(ScrollViewBase), typeof(LocalizeString), typeof(KeyGuide), typeof(RectTransform) };

        /// <summary>
        /// Every property below resolves again on each read, so each one sees the container of the
        /// current boot.
        /// </summary>
        private static DiContainer Project => ProjectContext.Instance.Container;
        private static ISaveLoadEventSetter Saves => Project.Resolve<ISaveLoadEventSetter>();
        private static string Active => SceneManager.GetActiveScene().name;
        private static PageContainer Main => PageContainer.Find(MainPages);
        private static IReadOnlyList<Modal> Modals => ModalContainer.Find("MainModalContainer").Modals;
        /// <summary>
        /// Pages[^1] is the top page, so after a push Items and Files read the newest page, such as
        /// the difficulty page opened by New game.
        /// </summary>
        private static DifficultyMenuItem[] Items => Main.Pages[^1].GetComponentsInChildren<DifficultyMenuItem>();
        private static FileButton[] Files => Main.Pages[^1].GetComponentsInChildren<FileButton>();
        private static DifficultyType Difficulty => Project.Resolve<SystemOptionSettings>().Difficulty.Value;
        /// <summary>
        /// A (world, stage) pair. A fresh new game reads (0, 0), which the first-difficulty test
        /// relies on.
        /// </summary>
        private static (int, int) Cleared => Project.Resolve<ISaveDataHolder>().GameSave.GetLastClearedStage();

        private static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
        /// <summary>
        /// Reads the part's own activeSelf, so a hidden parent does not count. A part that does not
        /// exist makes Find return null, and the call throws rather than reading false.
        /// </summary>
        private static bool Shown(Component owner, string part) => owner.transform.Find(part).gameObject.activeSelf;
        // What the event system calls on the selected button.
        private static void Submit(IUIButtonSetter button) => ((UIButton)button).OnSubmit(null);

        // The host's start, its boot scene replaced by the scene under test after BootLoader's save set-up; stage list and loading icon data given.
        private static void Start(string scene)
        {
            // Cleared so that this boot initialises the save service again, not only the first
            // test in the process.
            Gardador.SavefileService.initialized = false;
            Boot.Build(Wiring.InputActions);
            // Creating the scene under test in Single mode makes it the scene whose name Active
            // reads.
            Scenes.Create(scene, LoadSceneMode.Single);
            // DontDestroyOnLoad keeps the ElapsedTimeManager alive through every scene load the
            // flow makes.
            Object.DontDestroyOnLoad(new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>().gameObject);
            var stages = Wiring.ProjectAsset<StageListData>("stageListData");
            // Three worlds of three stages each, which matches the three world entries MapKeys
            // makes.
            Set(stages, "lastWorld", 3);
            Set(stages, "stageCountPerWorld", 3);
            var icon = New<LoadingScreenSprites>("world", 1, "icon", new AssetReferenceSprite("LoadingIcon"));
            // The loading view is found even while inactive (the true argument), and it gets a
            // single icon entry, for world 1.
            Set(Project.Resolve<ScreenService>().GetComponentInChildren<LoadingView>(true), "screenData", New<LoadingScreenData>("screenDatas", new[] { icon }));
            // Saves start only after the stage list and loading data are in place.
            Saves.Initialize();
        }

        // An asset or serialised record with the given fields (name, value, ...) set.
        private static T New<T>(params object[] fields)
        {
            // ScriptableObjects must come from CreateInstance. Other records use Activator with
            // nonPublic set to true, so a non-public parameterless constructor also works.
            var made = typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? ScriptableObject.CreateInstance(typeof(T)) : Activator.CreateInstance(typeof(T), true);
            // Arguments come as name/value pairs: New<T>("a", 1, "b", 2) sets a to 1, then b to 2.
            // An odd count indexes past the end and throws.
            for (var index = 0; index < fields.Length; index += 2)
            {
                Set(made, (string)fields[index], fields[index + 1]);
            }
            return (T)made;
        }

        /// <summary>
        /// Every wait in this class shares a limit of 1500 frames.
        /// </summary>
        private static void RunUntil(Func<bool> done) => Wiring.RunUntil(done, 1500);

        private static void Save(int slot, (int World, int Stage) played, (int World, int Stage) cleared)
        {
            // NewGame resets the game save first, so the slot holds only the two stages set next.
            Saves.NewGame();
            var game = Project.Resolve<ISaveDataHolder>().GameSave;
            game.SetLastPlayedStage(played.World, played.Stage);
            game.SetLastClearedStage(cleared.World, cleared.Stage);
            // The slot number is set before Save, so the file goes to that slot. The slot saved
            // last stays current, which FileSelect relies on.
            Saves.SetSaveFileNumber(slot);
            Assert.True(Saves.Save());
            // Waiting until Busying clears keeps one save from starting while another is still
            // writing.
            RunUntil(() => !Saves.Busying);
        }

        // The per-world map scene keys that TitleLoader looks up by world index.
        private static WorldMasterData MapKeys(WorldMasterData worlds)
        {
            // Ids 0 to 2 map to keys w1 to w3: world 3 has id 2 and key "StageSelectMap_w3", the
            // scene the newest-slot test expects.
            Set(worlds, "worldDataList", Enumerable.Range(0, 3).Select(id => New<WorldData>("id", id, "stageSelectMapKey", "StageSelectMap_w" + (id + 1))).ToList());
            return worlds;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        // Each empty serialised reference takes the owner's own component of its type, else a blank child holding it (object, image, text, button, scroll view...), as in a prefab.
        private static void Fill(object target, GameObject owner)
        {
            // The walk climbs from the concrete type through its base types while they stay in the
            // game's assembly (FileButton's) or are ScrollRect, and stops at the first other type,
            // such as MonoBehaviour.
            for (var type = target.GetType(); type.Assembly == typeof(FileButton).Assembly || type == typeof(ScrollRect); type = type.BaseType)
            {
                // Only public or [SerializeField] fields that are still null are filled, so values
                // the caller set beforehand are kept.
                foreach (var field in type.GetFields(Fields).Where(field => (field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(target) == null))
                {
                    // TMP_Text cannot be added as a component itself, so such a field gets a
                    // TextMeshProUGUI.
                    var fieldType = field.FieldType == typeof(TMPro.TMP_Text) ? typeof(TMPro.TextMeshProUGUI) : field.FieldType;
                    // A component field first takes the owner's own component of that type.
                    // RectTransform is excluded so the field gets a child of its own.
                    var value = (object)(typeof(Component).IsAssignableFrom(fieldType) && fieldType != typeof(RectTransform) ? owner.GetComponent(fieldType) : null);
                    // A bare GameObject field gets an empty child named after the field.
                    if (value == null && fieldType == typeof(GameObject))
                    {
                        value = Child(owner, field.Name);
                    }
                    else if (value == null && PartTypes.Any(part => part.IsAssignableFrom(fieldType)))
                    {
                        var part = Child(owner, field.Name);
                        value = fieldType == typeof(RectTransform) ? part.transform : part.AddComponent(fieldType);
                        // Each new part is filled in turn, so nested views get their own parts
                        // down the tree.
                        Fill(value, part);
                        if (value is ScrollViewBase)
                        {
                            // A scroll view gets a viewCount of 3.
                            Set(value, "viewCount", 3);
                        }
                    }
                    else if (value == null && fieldType.Assembly == type.Assembly && fieldType.IsDefined(typeof(SerializableAttribute)) && fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        // A plain [Serializable] class from the same assembly with a parameterless
                        // constructor is created and filled against the same owner. Its component
                        // fields then point at the owner's parts.
                        value = Activator.CreateInstance(fieldType, true);
                        Fill(value, owner);
                    }
                    // The field is written even when no rule matched, in which case it stays null.
                    field.SetValue(target, value);
                }
            }
        }

        // A prefab of the components, fields set by the caller and its parts filled in; page and modal prefabs carry ZenAutoInjecter.
        private static GameObject Prefab(string name, Action<GameObject> set, params Type[] components)
        {
            // RectTransform comes first, so the prefab is a UI object before the listed components
            // are added.
            var prefab = UnityEngine.StandIn.Prefabs.Create(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            set(prefab);
            foreach (var component in prefab.GetComponents<MonoBehaviour>())
            {
                Fill(component, prefab);
            }
            return prefab;
        }

        // The scene's installer (every asset blank, then the shared keys and difficulties, then the caller's), containers loading the prefabs, its SceneContext.
        private static DiContainer OpenScene<TInstaller>(Action<TInstaller> assets, params GameObject[] prefabs) where TInstaller : MonoInstaller
        {
            // One loader serves both the page container and the modal container.
            var loader = new PrefabLoader(prefabs);
            new GameObject(MainPages).AddComponent<PageContainer>().AssetLoader = loader;
            new GameObject("MainModalContainer").AddComponent<ModalContainer>().AssetLoader = loader;
            var installer = new GameObject("SceneContext").AddComponent<TInstaller>();
            // Every ScriptableObject field starts as a blank instance, so no asset field the
            // installer reads is left null.
            foreach (var field in typeof(TInstaller).GetFields(Fields).Where(field => typeof(ScriptableObject).IsAssignableFrom(field.FieldType)))
            {
                Set(installer, field.Name, ScriptableObject.CreateInstance(field.FieldType));
            }
            // These keys name the two container GameObjects made just above.
            Set(installer, "mainContainerKeyData", New<MainContainerKeyData>("mainPageContainerKey", MainPages, "mainModalContainerKey", "MainModalContainer"));
            Set(installer, "difficultyMenuItemData", DifficultyItems());
            // The caller's assets run last, so they override both the blanks and the shared data.
            assets?.Invoke(installer);
            // The SceneContext is added only after the installer's fields are set, and its
            // container is returned.
            return installer.gameObject.AddComponent<SceneContext>().Container;
        }

        // Each difficulty's coin icon.
        internal static DifficultyMenuItemData DifficultyItems()
        {
            // One entry per DifficultyType value, each with the icon address "Coin" plus the
            // value's name, for example "CoinHard".
            var items = Enum.GetValues<DifficultyType>().Select(type => New<DifficultyMenuItemData.Data>("difficultyType", type, "coinIcon", new AssetReferenceSprite("Coin" + type)));
            return New<DifficultyMenuItemData>("itemData", items.ToArray());
        }

        internal static GameObject DifficultyPage()
        {
            var item = Prefab("Item", _ => { }, typeof(DifficultyMenuItem));
            return Prefab("DifficultyMenu", page =>
            {
                var view = page.GetComponent<DifficultyMenuPageView>();
                Set(view, "itemPrefab", item.GetComponent<DifficultyMenuItem>());
                // The OPDemo scene this reference names is the one WatchTheOpening waits for once
                // a difficulty is chosen.
                Set(view, "opDemoLoadSceneReference", new AssetReferenceScene("OPDemo"));
            }, typeof(ZenAutoInjecter), typeof(DifficultyMenuPageView), typeof(DifficultyMenuPresenter));
        }

        // The opening's scene holds (as SequenceJobTests.Movie) its movie, whose timeline holds at its end, its skip gauge,
        // TimelineSkipper and EventInstaller; the movie plays to its end and stage 1-1 loads.
        private static void WatchTheOpening()
        {
            // The opening's objects must go into its own scene, so building starts only once
            // OPDemo is active.
            RunUntil(() => Active == "OPDemo");
            var movie = new GameObject("Movie");
            // The movie stays inactive while its parts are wired and is activated only at the end,
            // once everything it reads is set.
            movie.SetActive(false);
            var director = movie.AddComponent<PlayableDirector>();
            // A two-second clip. Hold keeps the director on its last frame after the clip ends.
            director.playableAsset = new SequenceJobTests.Clip { Seconds = 2f };
            director.extrapolationMode = DirectorWrapMode.Hold;
            var gauge = Prefab("SkipGauge", _ => { }, typeof(ZenAutoInjecter), typeof(CanvasGroup), typeof(UnityEngine.UI.Image), typeof(SkipGaugeView), typeof(SkipGaugePresenter));
            var pages = Child(movie, "SkipPages").AddComponent<PageContainer>();
            // The skip gauge page comes from its own loader, under the key "SkipGauge" that
            // SkipMasterData gives below.
            pages.AssetLoader = new PrefabLoader(gauge);
            Fill(movie.AddComponent<DemoMovie>(), movie);
            // ZenjectBinding binds the DemoMovie under all of its interfaces.
            Set(movie.AddComponent<ZenjectBinding>(), "_components", new Component[] { movie.GetComponent<DemoMovie>() });
            Set(movie.GetComponent<ZenjectBinding>(), "_bindType", ZenjectBinding.BindTypes.AllInterfaces);
            Set(movie.GetComponent<DemoMovie>(), "isNotStopedBGM", true);
            Set(movie.GetComponent<DemoMovie>(), "skipGaugePageContainer", pages);
            movie.AddComponent<TimelineSkipper>();
            var context = new GameObject("SceneContext");
            Set(context.AddComponent<EventInstaller>(), "skipMasterData", New<SkipMasterData>("skipGaugeViewKey", "SkipGauge"));
            Set(context.GetComponent<EventInstaller>(), "stageListData", Wiring.ProjectAsset<StageListData>("stageListData"));
            Set(context.GetComponent<EventInstaller>(), "demoSceneSpeakerMasterData", New<DemoSceneSpeakerMasterData>());
            context.AddComponent<SceneContext>();
            movie.SetActive(true);
            // StageCommon being loaded marks the start of stage 1-1's load, and SelectedStageModel
            // then holds 1-1.
            RunUntil(() => Loaded("StageCommon"));
            var selected = Project.Resolve<SelectedStageModel>();
            Assert.Equal((1, 1), (selected.World, selected.Stage));
        }

        // ---- Warning screens and logo splash ----

        private static GameObject LogoSplash()
        {
            var root = new GameObject("LogoSplash");
            // The root stays inactive until its parts and references are set, and is activated
            // last.
            root.SetActive(false);
            var scene = root.AddComponent<LogoSplashScene>();
            Set(root.AddComponent<TitleLoader>(), "titleSceneReference", new AssetReferenceScene("Title"));
            var logo = Child(root, "Logo").AddComponent<ImageSplashScreen>();
            Fill(logo, logo.gameObject);
            Fill(scene, root);
            Set(scene, "firstDifficultySceneReference", new AssetReferenceScene("FirstDifficulty"));
            Set(scene, "splashScreens", new SplashScreen[] { logo });
            // Both warnings start hidden, so the first state the splash test records is "none".
            root.transform.Find("copyWarning").gameObject.SetActive(false);
            root.transform.Find("autoSaveWarning").gameObject.SetActive(false);
            // A SceneContext with no installers, as the splash components still need one.
            new GameObject("SceneContext").AddComponent<SceneContext>();
            root.SetActive(true);
            return root;
        }

        [Fact]
        public void WithNoSaveTheWarningsThenTheLogoShowInTurnAndTheFirstDifficultySceneFollows()
        {
            Start("LogoSplash");
            var splash = LogoSplash().transform;
            var shown = new List<(string What, float At)>();

            RunUntil(() =>
            {
                if (Active == "FirstDifficulty")
                {
                    return true;
                }
                // Checks run in order (copy warning, then autosave warning, then the logo's Image,
                // found even if inactive), so whichever shows first in that order names the
                // frame's state.
                var what = Shown(splash, "copyWarning") ? "copy" : Shown(splash, "autoSaveWarning") ? "autosave" : splash.GetComponentInChildren<Image>(true).enabled ? "logo" : "none";
                // A state is recorded only when it changes, together with the time it began.
                if (shown.Count == 0 || shown[^1].What != what)
                {
                    shown.Add((what, Time.time));
                }
                return false;
            });

            // Skip(2) pairs each start with the one before it: autosave's start minus copy's gives
            // 4, logo's minus autosave's gives 4, and the final "none" minus logo's gives 2.
            Assert.Equal(new[] { "none", "copy", "autosave", "logo", "none" }, shown.Select(each => each.What));
            // Each warning: 0.5 s fade in, 3 s shown, 0.5 s fade out; the logo: 0.5 s, 1 s, 0.5 s.
            Assert.Equal(new[] { 4d, 4d, 2d }, shown.Skip(2).Select((each, index) => Math.Round(each.At - shown[index + 1].At, 1)));
        }

        [Fact]
        public void AButtonPressedWhileAWarningShowsEndsItEarly()
        {
            Start("LogoSplash");
            var splash = LogoSplash();
            // After 60 frames the copy warning is up.
            Frames(60);
            Assert.True(Shown(splash.transform, "copyWarning"));

            // East is pressed during the copy warning. By 40 frames later the autosave warning has
            // taken its place.
            Gamepad.current.buttonEast.StandInPress();
            Frames(40);

            Assert.False(Shown(splash.transform, "copyWarning"));
            Assert.True(Shown(splash.transform, "autoSaveWarning"));
        }

        [Fact]
        public void WithSavesTheNewestSlotIsLoadedAndTheTitleOpensOverItsWorldMap()
        {
            Start("LogoSplash");
            MapKeys(Project.Resolve<WorldMasterData>());
            // Three slots are saved in the order 0, 2, 1. Slot 1, holding world 3 cleared at (3,
            // 1), is written last.
            Save(0, (2, 3), (2, 1));
            Save(2, (1, 2), (1, 1));
            Save(1, (3, 2), (3, 1));
            // Slot 0 with a new game is then made current, so the title must get its slot and map
            // from the files: slot 1 and map w3.
            Saves.SetSaveFileNumber(0);
            Saves.NewGame();
            LogoSplash();

            RunUntil(() => Loaded("Title"));

            Assert.Equal((1, (3, 1)), (Saves.SaveFileNumber, Cleared));
            Assert.Equal("StageSelectMap_w3", Active);
        }

        // The boot goes on past the save load (the saved voice locale en) to the GameBase scene, whose MasterAudioLoader loads the MasterAudio scene.
        [Fact]
        public void TheSavedVoiceLocaleIsLoadedOnceTheMasterAudioSceneIsLoadedBeforeTheTitle()
        {
            Start("GameBase");
            // Sets the voice locale to en in the system data before each save, so the save below
            // writes it and the Load reads it back.
            Project.Resolve<ISaveLoadEvent>().OnBeforeSaveSystemData.Subscribe(system => system.SetVoiceLocaleCode("en"));
            Save(0, (1, 1), (1, 1));
            Assert.True(Saves.Load());
            RunUntil(() => !Saves.Busying);

            // The boot then runs on through GameBase.
            Wiring.GameBase();

            // The saved locale's take for the kick tutorial's message (its users: AreaJobTests' tutorial, MenuJobTests' settings page).
            Assert.Equal("en_kick", Project.Resolve<IVoiceLocalizeSettings>().FindTakeVoice("Tutorial_Kick"));
        }

        // ---- First-launch difficulty choice ----

        private static void FirstDifficulty()
        {
            Start("FirstDifficulty");
            // The first page's difficulty key is "DifficultyMenu", the name of the difficulty page
            // prefab given to the same loader.
            var first = Prefab("FirstDifficultyMenu", page => Set(page.GetComponent<FirstDifficultyMenuPageView>(), "difficultyPageViewKey", "DifficultyMenu"), typeof(ZenAutoInjecter), typeof(FirstDifficultyMenuPageView), typeof(FirstDifficultyPresenter));
            OpenScene<FirstDifficultyInstaller>(null, first, DifficultyPage());
            Wiring.FirstPage(MainPages, "FirstDifficultyMenu");
            Frames(2);
        }

        [Fact]
        public void TheFirstPadToConfirmIsClaimedAndTheDifficultyChosenStartsANewGameThroughTheOpening()
        {
            FirstDifficulty();
            // A cleared stage is set beforehand so that a Cleared of (0, 0) afterwards proves the
            // new game reset the save.
            Project.Resolve<ISaveDataHolder>().GameSave.SetLastClearedStage(2, 3);

            Gamepad.current.buttonSouth.StandInPress();
            Frames(3);
            // Slot 0 now holds the gamepad and no other device.
            Assert.Equal(new InputDevice[] { Gamepad.current }, PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices);
            // The third entry: as the assertion shows, Hard.
            Submit(Items[2].Button);

            Assert.Equal((DifficultyType.Hard, (0, 0)), (Difficulty, Cleared));
            WatchTheOpening();
        }

        [Theory]
        [InlineData(Key.Enter, true)]
        [InlineData(Key.X, false)]
        public void OnTheKeyboardOnlyZOrEnterClaimsItAndOpensTheDifficulties(Key key, bool claims)
        {
            FirstDifficulty();

            Keyboard.current[key].StandInPress();
            Frames(3);

            // A claim pushes the difficulty page over the first one, making two pages. X leaves
            // only the first.
            Assert.Equal(claims ? 2 : 1, Main.Pages.Count);
            Assert.Equal(claims, PcPlayerInputAssigner.TryGetDeviceForSlot(0).devices.Contains(Keyboard.current));
        }

        // ---- Difficulty from the title; file select ----

        // The title scene (SequenceJobTests.Title) on the host's start, with the file-select keys and the given pages.
        private static void Title(params GameObject[] prefabs)
        {
            Start("Title");
            // One world label for each of the three FileSelectWorldType values 0 to 2.
            var labels = Enumerable.Range(0, 3).Select(world => New<FileSelectWorldLabelData>("worldType", (FileSelectWorldType)world)).ToList();
            SequenceJobTests.Title(new ScriptableObject[] { New<FileSelectKeyData>("fileSelectMenuViewKey", "FileSelectMenu", "fileSelectDialogViewKey", "FileSelectDialog", "difficultyMenuViewKey", "DifficultyMenu"),
                New<FileSelectButtonsData>("fileSelectWorldLabelDataList", labels), MapKeys(ScriptableObject.CreateInstance<WorldMasterData>()) }, prefabs);
        }

        // The title menu's New game (no save: its first button).
        private static void NewGameFromTitle()
        {
            Title();
            Submit(SequenceJobTests.TitleMenu()[0].Button);
            Frames(2);
        }

        [Fact]
        public void ADifficultyChosenFromTheTitleIsSetAndTheOpeningLeadsToStageOneOne()
        {
            NewGameFromTitle();
            // The second entry starts with the selected look.
            Assert.Equal(new[] { false, true, false }, Items.Select(item => Shown(item, "frame")));

            // The second entry: Normal.
            Submit(Items[1].Button);

            Assert.Equal(DifficultyType.Normal, Difficulty);
            WatchTheOpening();
        }

        [Fact]
        public void AfterADifficultyIsChosenTheOtherEntriesTakeNoSubmit()
        {
            NewGameFromTitle();

            Submit(Items[1].Button);
            // A second submit after the choice is ignored, so the difficulty stays Normal.
            Submit(Items[2].Button);

            Assert.Equal(DifficultyType.Normal, Difficulty);
        }

        // Slot 2 holds world 2, slot 0 (saved last, so current) world 1, slot 1 nothing; the page opens from the title menu.
        private static void FileSelect()
        {
            var fileButton = Prefab("FileButton", _ => { }, typeof(UIButton), typeof(FileButton));
            var page = Prefab("FileSelectMenu", prefab =>
            {
                Set(prefab.GetComponent<FileSelectMenuPageView>(), "fileButtonPrefab", fileButton.GetComponent<FileButton>());
                Set(prefab.GetComponent<TitleLoader>(), "titleSceneReference", new AssetReferenceScene("Title"));
            }, typeof(ZenAutoInjecter), typeof(FileSelectMenuPageView), typeof(FileSelectMenuPresenter), typeof(TitleLoader));
            var dialogButton = Prefab("DialogButton", _ => { }, typeof(UIButton), typeof(YesNoDialogButton));
            var dialog = Prefab("FileSelectDialog", prefab => Set(prefab.GetComponent<FileSelectDialogModalView>(), "dialogButtonPrefab", dialogButton.GetComponent<YesNoDialogButton>()), typeof(ZenAutoInjecter), typeof(FileSelectDialogModalView), typeof(FileSelectDialogPresenter));
            Title(page, dialog);
            // Slot 2 is saved first and slot 0 last, which leaves slot 0 current.
            Save(2, (2, 3), (2, 1));
            Save(0, (1, 2), (1, 1));
            // The title menu's File select (with a save: Continue, File select, Exit).
            Submit(SequenceJobTests.TitleMenu()[1].Button);
            // Waits until the file-select page is on top of the title page and the summary load
            // has finished.
            RunUntil(() => Main.Pages.Count == 2 && !Saves.Busying);
        }

        // Yes on the dialog, if one is open; then the work it starts.
        private static void AnswerYes()
        {
            // A copy of the modal list is looped over, as a Yes may close its modal and change
            // Modals.
            foreach (var modal in Modals.ToArray())
            {
                // The first YesNoDialogButton is taken as Yes.
                Submit(modal.GetComponentsInChildren<YesNoDialogButton>()[0].Button);
            }
            RunUntil(() => !Saves.Busying);
            // Sixty more frames let the scene or page change that the answer starts finish.
            Frames(60);
        }

        [Fact]
        public void TheSlotsShowWhatTheyHoldAndAnotherSavedOneSubmittedIsLoadedUnderANewTitle()
        {
            FileSelect();
            // Slot 0, the current one, shows its played icon. Empty slot 1 shows the new-game
            // text. Saved slot 2 shows neither.
            Assert.Equal(new[] { (true, false), (false, true), (false, false) }, Files.Select(file => (Shown(file, "playedIcon"), Shown(file, "newGameText"))));

            // Submitting slot 2 loads it, and the title opens over world 2's map.
            Submit(Files[2].Button);

            RunUntil(() => Active == "StageSelectMap_w2" && Loaded("Title"));
            Assert.Equal((2, (2, 1)), (Saves.SaveFileNumber, Cleared));
        }

        // A slot cut off after its summary chunk (a 28-byte header, the data's length at byte 24), as a half-written file, still lists
        // as loadable; its load fails, yet the title opens over the save data held, with no exception.
        [Fact]
        public void ASlotCutAfterItsSummaryFailsToLoadYetTheTitleOpensOverTheSaveDataHeld()
        {
            FileSelect();
            var path = Path.Combine(DataPath, "Save", "save02.dat");
            var bytes = File.ReadAllBytes(path);
            // Keeps the header plus the length stored at byte 24: with a length of 100, the file
            // is cut to 128 bytes.
            File.WriteAllBytes(path, bytes[..(28 + BitConverter.ToInt32(bytes, 24))]);
            var errors = Wiring.ErrorsWhile(() =>
            {
                Submit(Files[2].Button);
                RunUntil(() => Active == "StageSelectMap_w1" && Loaded("Title"));
            });

            // The slot number still moves to 2, but the held data stays slot 0's, cleared at (1,
            // 1), so the title opens over world 1's map.
            Assert.Equal((2, (1, 1)), (Saves.SaveFileNumber, Cleared));
            Assert.DoesNotContain("Exception", errors);
        }

        [Fact]
        public void ASlotSubmittedWhileTheSavesAreBusyIsRefusedAndALaterSubmitLoadsTheTitleOnce()
        {
            FileSelect();
            var titles = 0;
            // Counts every load of the Title scene, to show that it happens only once.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> title = (scene, _) => titles += scene.name == "Title" ? 1 : 0;
            SceneManager.sceneLoaded += title;

            // The summary load makes the saves busy, so the submit just after it is refused and
            // the slot stays 0.
            Assert.True(Saves.LoadSummaries());
            Submit(Files[2].Button);
            Assert.Equal(0, Saves.SaveFileNumber);
            RunUntil(() => !Saves.Busying);
            Submit(Files[2].Button);
            RunUntil(() => Active == "StageSelectMap_w2" && Loaded("Title"));
            Frames(60);
            SceneManager.sceneLoaded -= title;

            Assert.Equal(1, titles);
        }

        [Theory]
        [InlineData(0, 0, 0, 2, 1)]
        [InlineData(1, 1, 1, 3, 0)]
        public void TheCurrentSlotTakesNoSubmitAndAnEmptyOneAsksThenStartsANewGameInIt(int slot, int asked, int current, int pages, int clearedWorld)
        {
            FileSelect();

            // Slot 0, the current one, opens no dialog and leaves slot 0 with two pages and world
            // 1 cleared. Empty slot 1 asks, and after Yes becomes current with a third page and a
            // new game's world 0.
            Submit(Files[slot].Button);
            Frames(3);
            var modals = Modals.Count;
            AnswerYes();

            Assert.Equal((asked, current, pages, clearedWorld), (modals, Saves.SaveFileNumber, Main.Pages.Count, Cleared.Item1));
        }

        [Theory]
        [InlineData(2, false)]
        [InlineData(0, true)]
        public void DeleteOnAnotherSavedSlotRemovesItAfterYesButTheCurrentSlotIsKept(int slot, bool kept)
        {
            FileSelect();
            // The cursor moves onto the slot, then the pad's delete button.
            ((UIButton)Files[slot].Button).OnSelect(null);
            Gamepad.current.buttonWest.StandInPress();
            Frames(3);
            // Slot 0, the current one, opens no dialog, so its file stays. Slot 2 opens one, and
            // Yes removes its file.
            Assert.Equal(kept ? 0 : 1, Modals.Count);
            AnswerYes();

            Assert.Equal(kept, File.Exists(Path.Combine(DataPath, "Save", "save0" + slot + ".dat")));
            // Slot 0's file remains in both cases.
            Assert.True(File.Exists(Path.Combine(DataPath, "Save", "save00.dat")));
        }
    }
}
