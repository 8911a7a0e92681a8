using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// The game's sequences as the program joins them: the title, demo movies, a stage's areas, the way on after a stage.
    /// </summary>
    public class SequenceJobTests : SceneTest
    {
        internal sealed class Clip : PlayableAsset
        {
            public float Seconds;

            public override double duration => Seconds;

            public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
        }

        // The title scene: its installer (the given assets, else the title's, else blank), a TreasurePreview, the main page and modal
        // containers loading the title's pages (the start holding the title container, logo, menu, difficulty) and the given ones, its start.
        internal static DiContainer Title(IEnumerable<ScriptableObject> assets = null, IEnumerable<GameObject> more = null)
        {
            var shown = new List<TitleMenuButtonType> { TitleMenuButtonType.NewGame, TitleMenuButtonType.Continue, TitleMenuButtonType.FileSelect, TitleMenuButtonType.ExitGame };
            var buttons = shown.Select(type => Make<TitleMenuButtonData>(("type", type), ("labelEntryKey", type.ToString()))).ToList();
            var keys = Make<TitleMenuKeyData>(("titlePageContainerKey", "TitlePages"), ("titleLogoKey", "Logo"), ("titleMenuViewKey", "Menu"), ("difficultyMenuViewKey", "DifficultyMenu"));
            Bound(typeof(TreasurePreview));
            var context = new GameObject("SceneContext");
            Fill(context.AddComponent<TitleInstaller>(), (assets ?? new ScriptableObject[0]).Concat(new ScriptableObject[] { keys, Make<MainContainerKeyData>(("mainPageContainerKey", "MainPageContainer"), ("mainModalContainerKey", "MainModalContainer")), FlowJobTests.DifficultyItems(),
                Make<TitleMenuButtonsData>(("titleMenuButtonDataList", buttons), ("showTitleMenuButtonTypeList", shown)) }).ToArray());
            var container = context.AddComponent<SceneContext>().Container;
            var logo = Page<TitleLogoPageView, TitleLogoPresenter>("Logo", typeof(TextMeshProUGUI), typeof(KeyGuide));
            var press = new GameObject("Press").AddComponent<UIButton>();
            press.transform.SetParent(logo.transform);
            Set(logo, ("pressButton", press), ("copyrightText", logo.GetComponent<TextMeshProUGUI>()), ("regionData", ScriptableObject.CreateInstance<RegionData>()), ("pressButtonPureKeyGuide", logo.GetComponent<KeyGuide>()));
            var button = Prefabs.Create("Button", typeof(RectTransform), typeof(UIButton), typeof(Image), typeof(LocalizeSprite), typeof(TitleMenuButton));
            var label = Set(button.GetComponent<LocalizeSprite>(), ("spriteReference", new LocalizedSprite()));
            Set(button.GetComponent<TitleMenuButton>(), ("button", button.GetComponent<UIButton>()), ("labelLocalizeSprite", label), ("labelTextImage", label.GetComponent<Image>()), ("selectionImage", label.GetComponent<Image>()));
            var menu = Page<TitleMenuPageView, TitleMenuPresenter>("Menu", typeof(VerticalScrollView), typeof(ScrollRect), typeof(VerticalLayoutGroup));
            menu.GetComponent<ScrollRect>().content = menu.GetComponent<RectTransform>();
            Set(menu.GetComponent<VerticalScrollView>(), ("scrollRect", menu.GetComponent<ScrollRect>()), ("verticalLayoutGroup", menu.GetComponent<VerticalLayoutGroup>()), ("viewCount", 4));
            Set(menu, ("verticalScrollView", menu.GetComponent<VerticalScrollView>()), ("titleMenuButtonPrefab", button.GetComponent<TitleMenuButton>()));
            var title = Page<TitlePageView, TitlePresenter>("Title").gameObject;
            var prefabs = new[] { title, logo.gameObject, menu.gameObject, FlowJobTests.DifficultyPage() }.Concat(more ?? new GameObject[0]);
            Prefabs.Create("TitlePages", typeof(RectTransform), typeof(PageContainer)).transform.SetParent(title.transform, false);
            title.GetComponentInChildren<PageContainer>(true).AssetLoader = new PrefabLoader(prefabs);
            new GameObject("MainPageContainer").AddComponent<PageContainer>().AssetLoader = new PrefabLoader(prefabs);
            new GameObject("MainModalContainer").AddComponent<ModalContainer>().AssetLoader = new PrefabLoader(prefabs);
            Wiring.FirstPage("MainPageContainer", "Title");
            return container;
        }

        // The pad's Submit on the title's logo claims it and opens the menu; the menu's buttons.
        internal static TitleMenuButton[] TitleMenu()
        {
            Frames(5);
            Gamepad.current.buttonSouth.StandInPress();
            Frames(1);
            Gamepad.current.buttonSouth.StandInRelease();
            Wiring.RunUntil(() => Object.FindObjectOfType<TitleMenuButton>() != null);
            Frames(5);
            return Object.FindObjectOfType<TitleMenuPageView>().GetComponentsInChildren<TitleMenuButton>();
        }

        [Theory]
        [InlineData(0, 0, 0, 0, -1, -1)]
        [InlineData(1, 2, 1, 2, 1, 3)]
        [InlineData(1, 3, 1, 3, 2, 1)]
        [InlineData(2, 3, 2, 3, 1, 1)]
        [InlineData(2, 1, 1, 3, 2, 1)]
        public void APadsSubmitOnTheLogoClaimsItAndOpensTheMenuWhoseFirstButtonStartsANewGameOrContinuesTheSave(int playedWorld, int playedStage, int clearedWorld, int clearedStage, int world, int stage)
        {
            var project = Project(StageList(1));
            var saveLoad = project.Resolve<ISaveLoadEventSetter>();
            saveLoad.Initialize();
            if (playedWorld > 0)
            {
                saveLoad.NewGame();
                var save = project.Resolve<ISaveDataHolder>().GameSave;
                save.SetLastPlayedStage(playedWorld, playedStage);
                save.SetLastClearedStage(clearedWorld, clearedStage);
                Assert.True(saveLoad.Save());
                Wiring.RunUntil(() => !saveLoad.Busying);
            }
            Title();

            var buttons = TitleMenu();
            Assert.Contains(Gamepad.current, project.Resolve<IPlayerInputAssigner>().GetFirstAssignedInput().Input.devices);
            var labels = buttons.Select(button => Field<LocalizedSprite>(Field<LocalizeSprite>(button, "labelLocalizeSprite"), "spriteReference").TableEntryReference.Key);
            Assert.Equal(new[] { playedWorld > 0 ? "Continue" : "NewGame", "FileSelect", "ExitGame" }, labels);
            var started = false;
            saveLoad.OnNewGameStarted.Subscribe(_ => started = true);
            // As the event system does on UI/Submit.
            ((UIButton)buttons[0].Button).OnSubmit(null);
            Frames(5);
            Assert.Equal(playedWorld == 0, started);
            Assert.Equal(playedWorld > 0 ? "Title(Clone)" : "DifficultyMenu(Clone)", PageContainer.Find("MainPageContainer").Pages.Last().name);
            var selected = project.Resolve<SelectedStageModel>();
            Assert.Equal((world, stage, playedWorld > 0), (selected.World, selected.Stage, selected.IsForciblyShowWorldName));
        }

        // With no keyboard the pad is the only device: once it claims itself on the logo no unclaimed type is left to show, and the
        // logo's prompt logs no exception.
        [Fact]
        public void OnAPadOnlyMachineThePadsSubmitOnTheLogoOpensTheMenuWithoutAnException()
        {
            InputSystem.RemoveDevice(Keyboard.current);
            Project(StageList(1)).Resolve<ISaveLoadEventSetter>().Initialize();
            Title();
            Assert.DoesNotContain("Exception", Wiring.ErrorsWhile(() => Assert.NotEmpty(TitleMenu())));
        }

        // A demo scene: a DemoMovie playing a timeline that holds at its end, its skip gauge pages, TimelineSkipper and EventInstaller.
        private void Movie(string scene, float seconds)
        {
            GameObject skipper = null;
            SceneHolds(scene, loaded =>
            {
                var movie = InScene(loaded, Bound(typeof(PlayableDirector), typeof(DemoMovie)));
                var director = movie.GetComponent<PlayableDirector>();
                director.playableAsset = new Clip { Seconds = seconds };
                director.extrapolationMode = DirectorWrapMode.Hold;
                var gauge = Page<SkipGaugeView, SkipGaugePresenter>("SkipGauge", typeof(CanvasGroup), typeof(Image));
                Set(gauge, ("canvasGroup", gauge.GetComponent<CanvasGroup>()), ("gaugeImage", gauge.GetComponent<Image>()));
                var pages = InScene(loaded, Pages("SkipPages", gauge.gameObject).gameObject);
                Set(movie.GetComponent<DemoMovie>(), ("playableDirector", director), ("isNotStopedBGM", true), ("skipGaugePageContainer", pages.GetComponent<PageContainer>()));
                movie.SetActive(true);
                skipper = InScene(loaded, Bound(typeof(TimelineSkipper)));
            }, context => Fill(context.AddComponent<EventInstaller>(), Make<SkipMasterData>(("skipGaugeViewKey", "SkipGauge"))), _ => skipper.SetActive(true));
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(45, false)]
        [InlineData(70, true)]
        public void TheOpeningPlaysTillItsTimelineHoldsAtTheEndOrTheSkipGaugeFillsThenStageOneOneLoads(int heldFrames, bool skipped)
        {
            var project = Project();
            // The pad claimed at the title.
            project.Resolve<IPlayerInputAssigner>().TryRegisterDevice(Gamepad.current);
            Movie("OP", 3f);

            project.Resolve<IDemoMovieModelSetter>().TransitionOPDemoSceneAsync(new AssetReferenceScene("OP")).Forget();
            Frames(40);
            Assert.Equal("OP", SceneManager.GetActiveScene().name);
            if (heldFrames > 0)
            {
                Gamepad.current.startButton.StandInPress();
                Frames(heldFrames);
                Gamepad.current.startButton.StandInRelease();
            }
            Frames(100 - heldFrames);
            Assert.Equal(skipped, Loaded("StageCommon"));
            Frames(90);
            Assert.True(Loaded("StageCommon"));
            var selected = project.Resolve<SelectedStageModel>();
            Assert.Equal((1, 1), (selected.World, selected.Stage));
        }

        [Fact]
        public void AfterANewGameFromTheTitleAHeldStartSkipsTheOpening()
        {
            var project = Project(StageList(1));
            project.Resolve<ISaveLoadEventSetter>().Initialize();
            Title();
            ((UIButton)TitleMenu()[0].Button).OnSubmit(null);
            Frames(5);
            Movie("OPDemo", 3f);

            // Normal on the difficulty page the New game opened.
            ((UIButton)Object.FindObjectOfType<DifficultyMenuPageView>().GetComponentsInChildren<DifficultyMenuItem>()[1].Button).OnSubmit(null);
            Frames(40);
            Assert.Equal("OPDemo", SceneManager.GetActiveScene().name);
            Gamepad.current.startButton.StandInPress();
            Frames(70);
            Assert.True(Loaded("StageCommon"));
        }

        // Stage world-number started as the game does (the pad claimed at the title, the stage played), its first area a boss area
        // holding a floor and a boss worth 12000 points (its settings' asset values), the player made from the Nick prefab.
        private DiContainer StageInBossArea(int areas, int world = 1, int number = 1, params ScriptableObject[] assets)
        {
            var list = Make<StageListData>(("lastWorld", 2), ("stageCountPerWorld", 3),
                ("areaSceneDatas", Enumerable.Range(1, areas).Select(area => new AreaSceneData(world, number, area, new AssetReferenceScene($"W{world}S{number}A{area}"))).ToArray()));
            var project = Project(assets.Append(list).ToArray());
            BgmPlayer();
            PlayerPrefab = ActorJobTests.Nick();
            Boss(list, world, number);
            var score = Make<StageScoreSettings>(("specificEnemyDefeatScores", new[] { Make<EnemyDefeatScore>(("id", (EnemyID)3), ("score", 12000)) }), ("defeatEnemyBaseScore", 0));
            StageCommon(assets.Append(list).Append(score).ToArray());
            Enumerable.Range(1, areas).ToList().ForEach(area => Area($"W{world}S{number}A{area}", area == 1));
            project.Resolve<IPlayerInputAssigner>().TryRegisterDevice(Gamepad.current);
            project.Resolve<ISelectedStageModelSetter>().LoadStageSceneAsync(world, number).Forget();
            Wiring.RunUntil(() => stage != null && stage.Resolve<IGameState>().Current.Value == GameState.Playing, 300);
            return project;
        }

        // The boss falls to the player's two shots.
        internal static void ShootTheBoss(int shots = 2)
        {
            for (var shot = 0; shot < shots; shot++)
            {
                ActorJobTests.Press(Gamepad.current.rightTrigger, 2);
                Frames(30);
            }
        }

        [Fact]
        public void AStartedStageMakesThePadsPlayerFromItsPrefabLoadsAreaOneAndPlays()
        {
            StageInBossArea(1);

            var player = Assert.Single(stage.Resolve<IPlayerList>().Players);
            Assert.Equal(0, player.Condition.ID);
            Assert.Equal("NickModel(Clone)", player.Transform.GetComponentInChildren<PlayerModel>().name);
            Assert.Equal("W1S1A1", ((AreaObject)stage.Resolve<ICurrentAreaObject>().Current).name);
        }

        [Fact]
        public void WhenABossAreasLastEnemyFallsTheStageWarpsToItsNextArea()
        {
            var project = StageInBossArea(2, 1, 1, Make<EnemyMasterData>(("dataList", new List<EnemyData> { Make<EnemyData>(("enemyID", (EnemyID)3), ("nameEntryKey", "Boss")) })));

            // The boss's life gauge shows its name's entry and its full life, which the first shot halves; the stage leaving its area
            // after its fall hides it.
            var gauge = Object.FindObjectOfType<BossLifeGaugePageView>();
            var fill = gauge.GetComponentInChildren<LifeGauge>().GetComponent<Image>();
            Assert.Equal(("Boss", 1f, 1f), (Field<LocalizedString>(gauge.GetComponent<LocalizeString>(), "stringReference").TableEntryReference.Key, gauge.GetComponent<CanvasGroup>().alpha, fill.fillAmount));
            ShootTheBoss(1);
            Assert.Equal(0.5f, fill.fillAmount, 1);
            ShootTheBoss(1);
            Frames(90);
            Assert.Equal(0f, gauge.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(GameState.Playing, stage.Resolve<IGameState>().Current.Value);
            Assert.Equal(2, stage.Resolve<ICurrentArea>().Area);
            Assert.Equal("W1S1A2", SceneManager.GetActiveScene().name);
            Assert.False(Loaded("W1S1A1"));
            Assert.False(project.Resolve<IScreenService>().Loading.IsActive);
        }

        [Fact]
        public void OnTheStagesPageAGameOverPushesTheGameOverPage()
        {
            BossDamage = Damage.MaxDamageAmount;
            StageInBossArea(1);

            // The player walks up to the boss, whose hit takes all of his health; no continue is chosen. His life gauge drops from his
            // full life to none.
            var gauge = Object.FindObjectOfType<PlayerLifeGaugeElement>().GetComponent<TextMeshProUGUI>();
            Assert.Equal("6", gauge.text);
            var boss = Object.FindObjectOfType<EnemyBehaviour>().transform;
            Gamepad.current.leftStick.StandInSet(new Vector2(0f, 1f));
            Wiring.RunUntil(() => boss.position.z - stage.Resolve<IPlayerList>().Players[0].Position.z < 2f, 60);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);
            Wiring.RunUntil(() => gauge.text == "0", 120);
            Frames(180);
            Assert.Equal("0", gauge.text);
            Assert.Equal(GameState.GameOver, stage.Resolve<IGameState>().Current.Value);
            Assert.Equal(new[] { "InGame(Clone)", "GameOver(Clone)" }, PageContainer.Find("Main").Pages.Select(each => each.name));
        }

        [Fact]
        public void TheLastAreasClearPushesTheResultPageWhoseScorePageShowsItsStartAnimationThenAfterItsWaitAddsTheRewardPopsItselfAndReportsThePop()
        {
            var project = StageInBossArea(1);
            var coins = project.Resolve<SushiCoinHolder>();
            var condition = project.Resolve<IStageConditionRepository>().GetCondition(1, 1);

            // The boss's fall clears the stage; the result page pushes its score page.
            ShootTheBoss();
            Wiring.RunUntil(() => Object.FindObjectOfType<ResultScorePageView>() != null);
            Assert.Equal(GameState.Result, stage.Resolve<IGameState>().Current.Value);
            Assert.Equal(new[] { "InGame(Clone)", "Result(Clone)" }, PageContainer.Find("Main").Pages.Select(each => each.name));
            var pushed = Object.FindObjectOfType<ResultScorePageView>();
            var resultPages = PageContainer.Find("ResultPages");
            Frames(3);
            Assert.Same(pushed, Assert.Single(resultPages.Pages));
            Assert.True(pushed.transform.Find("NewRecord").gameObject.activeSelf);
            Frames(75);
            Assert.Equal((0, 0), (coins.Count.Value, condition.HighScore));
            Assert.Single(resultPages.Pages);
            Frames(30);
            // A coin a thousand points at the new game's Easy multiplier (0.75); the result goes on to save the stage's record.
            Assert.Equal((9, 12000), (coins.Count.Value, condition.HighScore));
            Assert.Empty(resultPages.Pages);
            Assert.True(pushed == null);
        }

        // Stage 3 of the world cleared by its boss's fall, that often in all, whose reward is the movie (None: no reward); once its result pages end.
        private DiContainer ClearedStage(int world, ItemID movie, string announce, int clears, bool movieListed)
        {
            var contents = Make<UnlockItemContents>(("items", new[] { movie }), ("descriptionEntryKey", announce));
            var rewards = movie == ItemID.None ? new ItemUnlockStageData[0] : new[] { Make<ItemUnlockStageData>(("world", world), ("stage", 3), ("contents", new[] { contents })) };
            var conditions = Make<ItemConditionSettings>(("itemUnlockStageDatas", rewards));
            var items = Make<ItemListData>(("items", new[] { ItemID.Movie_Opening, ItemID.Movie_Chapter2 }.Select(id => (ItemData)new MovieItemData(id, new MovieItemExcelRow())).ToArray()));
            var movieData = Make<MovieData>(("itemId", movie), ("loadSceneReference", new AssetReferenceScene(movie.ToString())));
            var movies = Make<MovieMasterData>(("movieDataList", new[] { movieData }.Where(_ => movieListed).ToList()));
            var worlds = Worlds();
            Movie(movie.ToString(), 1f);
            UnlockItem(world, conditions, items);
            var project = StageInBossArea(1, world, 3, conditions, items, worlds, movies);
            // The clears saved before this one; the boss falls, the result pages end and report the stage's end.
            project.Resolve<IStageConditionRepository>().GetCondition(world, 3).SetClearCount(clears - 1);
            var ended = false;
            stage.Resolve<IPostIngameEvent>().OnTriggered.Subscribe(_ => ended = true);
            ShootTheBoss();
            Wiring.RunUntil(() => ended, 600);
            return project;
        }

        // The UnlockItem scene: its installer, UnlockItemScene, the main page container and its start (ItemUnlockPresenter's page,
        // which shows each announced content's page in its own container).
        private void UnlockItem(int world, params ScriptableObject[] assets)
        {
            SceneHolds("UnlockItem", scene =>
            {
                InScene(scene, new GameObject("UnlockItem", typeof(UnlockItemScene)));
                var icon = Prefabs.Create("Icon", typeof(RectTransform), typeof(Image), typeof(TreasureItemIcon));
                Set(icon.GetComponent<TreasureItemIcon>(), ("iconImage", icon.GetComponent<Image>()));
                var contents = Prefabs.Create("Contents", typeof(RectTransform), typeof(ParticlePlayer), typeof(LocalizeString), typeof(ItemUnlockView));
                Set(contents.GetComponent<ParticlePlayer>(), ("particles", new ParticleSystem[0]));
                Set(contents.GetComponent<ItemUnlockView>(), ("iconParent", contents.transform), ("itemIconPrefab", icon.GetComponent<TreasureItemIcon>()), ("unlockEffectParticle", contents.GetComponent<ParticlePlayer>()),
                    ("descriptionLocalizeString", contents.GetComponent<LocalizeString>()));
                var page = Page<Page, ItemUnlockPresenter>("ItemUnlock");
                var shown = Prefabs.Create("ContentsPages", typeof(RectTransform), typeof(PageContainer));
                shown.transform.SetParent(page.transform, false);
                Set(page.GetComponent<ItemUnlockPresenter>(), ("container", shown.GetComponent<PageContainer>()), ("contentsKey", "Contents"), ("timeUntilSkippable", 0.5f));
                shown.GetComponent<PageContainer>().AssetLoader = new PrefabLoader(contents);
                InScene(scene, Pages("Main", page.gameObject).gameObject);
                InScene(scene, Wiring.FirstPage("Main", "ItemUnlock"));
            }, context => Set(Fill(context.AddComponent<ItemUnlockInstaller>(), assets.Append(Make<MainContainerKeyData>(("mainPageContainerKey", "Main")))
                .Append(Make<ItemIconSpriteMasterData>(("itemListData", assets.OfType<ItemListData>().Single()))).ToArray()), ("unlockWorld", world), ("unlockStage", 3)));
        }

        [Theory]
        [InlineData(1, "NewMovie", 2)]
        [InlineData(2, "", 1)]
        public void AFirstClearWithAStoryMoviePlaysItAnnouncesItsItemsThenSelectsTheNextWorldsFirstStage(int world, string announce, int nextWorld)
        {
            var project = ClearedStage(world, ItemID.Movie_Chapter2, announce, 1, true);
            DiContainer map = null;
            SceneHolds("Map_W" + nextWorld, scene =>
            {
                SceneManager.SetActiveScene(scene);
                map = WorldJobTests.MapScene(nextWorld).container;
            }, context: false);

            Frames(40);
            Assert.Equal("Movie_Chapter2", SceneManager.GetActiveScene().name);
            Assert.False(Loaded("StageCommon"));
            Frames(70);
            if (announce != "")
            {
                Assert.True(Loaded("UnlockItem"));
                Frames(40);
                Assert.Equal("Contents(Clone)", PageContainer.Find("ContentsPages").Pages.Single().name);
                Gamepad.current.buttonSouth.StandInPress();
            }
            Frames(60);
            var selected = project.Resolve<SelectedStageModel>();
            Assert.Equal((nextWorld, 1), (selected.World, selected.Stage));
            Assert.True(Loaded("Map_W" + nextWorld));
            Wiring.RunUntil(() => map.Resolve<IStageSelectMapState>().Current.Value == StageSelectMapState.Playing);
        }

        [Theory]
        [InlineData(ItemID.None, 1, true)]
        [InlineData(ItemID.Movie_Opening, 1, true)]
        [InlineData(ItemID.Movie_Chapter2, 2, true)]
        [InlineData(ItemID.Movie_Chapter2, 1, false)]
        public void WithoutAFirstClearStoryMovieTheStageGoesBackToItsOwnWorldsMap(ItemID movie, int clears, bool movieListed)
        {
            var project = ClearedStage(1, movie, "NewMovie", clears, movieListed);

            Frames(90);
            Assert.True(Loaded("Map_W1"));
            Assert.False(Loaded(movie.ToString()));
            var selected = project.Resolve<SelectedStageModel>();
            Assert.Equal((1, 3), (selected.World, selected.Stage));
        }
    }
}
