/*
 * Stage-level behaviour is exercised on a stage loaded as the game loads it. The constructor
 * builds the project container from a one-entry stage list. StartStage then places any test
 * objects, inactive, in the StageCommon and W1S1A1 scenes, registers the pad and loads stage 1-1,
 * stepping frames until a condition holds. Once the stage exists, Stage<T>, Player<T> and Nick
 * resolve services from the stage container or from the single player's own context, so they work
 * only after StartStage. Tests then press pad buttons, run frames and assert on inventories,
 * portals, pause state, timers and save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// In-stage jobs on a stage started as the game starts it: the project context, StageCommon with the player prefab, area one,
    /// a pad claimed as player 1; each job is driven from the generated player with pad presses and frames.
    /// </summary>
    public class StageJobTests : SceneTest
    {
        /// <summary>
        /// Handed to Project and StageCommon alike, so a structure written into it before
        /// StartStage (as the portal test does) is what the loaded stage reads.
        /// </summary>
        private readonly StageListData stageList = StageList(1);
        private readonly DiContainer project;

        public StageJobTests()
        {
            // xUnit constructs the class anew for each test, so each test starts from a fresh
            // project container.
            project = Project(stageList);
        }

        // The stage loaded with the pad's player until it plays (or until the given point), with the MasterAudio scene's BGM player; the
        // given objects, made inactive, are in the area's scene and StageCommon's and wake once their scene's context has injected them.
        private void StartStage(bool bossArea = false, Func<bool> until = null, GameObject area = null, params GameObject[] common)
        {
            // Builds (scene name, object) pairs: each common object goes to StageCommon and the
            // area object to W1S1A1. The Where drops the area pair when no area object is given,
            // so StartStage(area: portal) yields exactly one pair.
            var objects = common.Select(each => ("StageCommon", each)).Append(("W1S1A1", area)).Where(each => each.Item2 != null).ToList();
            // Objects are handed to their scenes before StageCommon and Area are declared, so they
            // are present when those scenes are built.
            objects.ForEach(each => SceneHolds(each.Item1, scene => InScene(scene, each.Item2), context: false));
            BgmPlayer();
            // The player prefab with its tag, by which portals and Tom know the player.
            (PlayerPrefab ??= NickPrefab()).tag = "Player";
            StageCommon(stageList);
            Area("W1S1A1", bossArea);
            // This second pass runs after the first, so each object is placed in its scene before
            // SetActive(true) wakes it.
            objects.ForEach(each => SceneHolds(each.Item1, _ => each.Item2.SetActive(true), context: false));
            // The pad is registered before the load so that the player generated during the load
            // reads Gamepad.current.
            project.Resolve<IPlayerInputAssigner>().TryRegisterDevice(Gamepad.current);
            // Forget starts the load without awaiting it; the load advances while RunUntil steps
            // frames.
            project.Resolve<ISelectedStageModelSetter>().LoadStageSceneAsync(1, 1).Forget();
            // Without an until, the wait ends when the stage plays; 300 bounds the wait.
            Wiring.RunUntil(until ?? Playing, 300);
        }

        private static GameObject Inactive(params Type[] components)
        {
            // The object is named after its first component, so passing no types throws.
            var gameObject = new GameObject(components[0].Name);
            // Deactivating before adding components means none of them awake until the object is
            // activated.
            gameObject.SetActive(false);
            Array.ForEach(components, each => gameObject.AddComponent(each));
            return gameObject;
        }

        /// <summary>
        /// Checking stage first lets RunUntil poll this from before the stage exists.
        /// </summary>
        private bool Playing() => stage != null && Stage<IGameState>().Current.Value == GameState.Playing;

        // While the start's iris opens: the area is set and the player is out, but the stage does not play yet.
        private bool IrisOpening() => stage != null && Stage<ICurrentAreaObject>().Current != null && Stage<IPlayerList>().Players.Any(each => each.Transform.gameObject.activeInHierarchy);

        /// <summary>
        /// Assert.Single fails the test unless exactly one player is listed.
        /// </summary>
        private IPlayer Nick => Assert.Single(Stage<IPlayerList>().Players);

        private T Stage<T>() => stage.Resolve<T>();

        /// <summary>
        /// Per-player services such as the inventory and parameters come from the player's
        /// GameObjectContext, not from the stage container.
        /// </summary>
        private T Player<T>() => Nick.Transform.GetComponent<GameObjectContext>().Container.Resolve<T>();

        // A field item as FieldItemFactory.CreateItem makes it: its object with the pick-up trigger on a kinematic body (by which the
        // physics step pairs it with the player), its container from the item data.
        private static FieldItemObject Item(FieldItemData data, params ItemData[] contents)
        {
            var item = new GameObject("Item") { tag = "Item" };
            item.transform.position = new Vector3(0f, 0f, 10f);
            item.AddComponent<Rigidbody>().isKinematic = true;
            var trigger = item.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            // Contents make the item a gold present box; the cast to PresentBox further down
            // relies on that choice.
            var fieldItem = contents.Length > 0 ? item.AddComponent<PresentBoxGold>() : item.AddComponent<FieldItemObject>();
            Serialized.Set(fieldItem, "getTrigger", trigger);
            // The container must exist before contents are added to it.
            fieldItem.CreateContainer(data);
            foreach (ItemData content in contents)
            {
                ((PresentBox)fieldItem).AddItem(content);
            }
            return fieldItem;
        }

        // The item is carried onto the player and frames run until a physics step has passed, which sends OnTriggerEnter.
        private void Touch(Component item)
        {
            item.transform.position = Nick.Transform.position;
            // A change in fixedTime shows that a physics step ran; the loop stops there or after
            // 10 frames, whichever comes first.
            var lastStep = Time.fixedTime;
            for (var frame = 0; frame < 10 && Time.fixedTime == lastStep; frame++)
            {
                Frames(1);
            }
        }

        private static FieldItemData Key() => new FieldItemData(ItemID.Key_PortalKey_Circle, FieldItemType.Key, 0);

        private static void Press(Func<Gamepad, UnityEngine.InputSystem.Controls.ButtonControl> button)
        {
            // Press and release fall on separate frames, so the input system sees both a press and
            // a release.
            button(Gamepad.current).StandInPress();
            Frames(1);
            button(Gamepad.current).StandInRelease();
            Frames(1);
        }

        [Fact]
        public void ASpeedPowerUpThePlayerTouchesIsTakenAndSpeedsHimUpForItsTimeCountedOnlyInPlay()
        {
            StartStage(until: IrisOpening);
            var picked = new List<ItemID>();
            Stage<IFieldItemPickUpEvent>().OnTriggered.Subscribe(picked.Add);
            // With 8 as the speed after expiry, the 1.5 multiplier gives the asserted 8 × 1.5 =
            // 12.
            var item = Item(new FieldItemMoveSpeedUp(new FieldItemExcelRow { parameters = "Time:0.5\nMoveSpeedMultiplier:1.5" }));

            Touch(item);
            Frames(1);

            // Unity's overloaded equality reports a destroyed object as null, which shows the item
            // was taken off the field.
            Assert.True(item == null);
            Assert.Equal(new[] { ItemID.PowerUp_MoveSpeed }, picked);
            // The count stays 0 because the power-up is applied at once rather than stored.
            Assert.Equal(0, Player<PlayerFieldItemInventory>().GetItemCount(ItemID.PowerUp_MoveSpeed));
            Assert.Equal(12f, Player<PlayerParameters>().MoveSpeed.Value, 3);
            Assert.True(Nick.BuffCondition.HasFlag(PlayerBuff.MoveSpeedUp));
            // The speed is still 12 once play begins, so the buff's time did not run out during
            // the iris.
            Wiring.RunUntil(Playing);
            Assert.Equal(12f, Player<PlayerParameters>().MoveSpeed.Value, 3);
            // After 25 frames of play the buff holds; after 10 more it has ended and the speed is
            // back to 8.
            Frames(25);
            Assert.True(Nick.BuffCondition.HasFlag(PlayerBuff.MoveSpeedUp));
            Frames(10);
            Assert.Equal(8f, Player<PlayerParameters>().MoveSpeed.Value, 3);
            Assert.False(Nick.BuffCondition.HasFlag(PlayerBuff.MoveSpeedUp));
        }

        /// <summary>
        /// Each row is kind, player count of the item, keys in the shared stock, and containers the
        /// player keeps.
        /// </summary>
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
            // The kind string picks a bare key, an empty box, or a box holding a key.
            var item = kind == "key" ? Item(Key()) : kind == "empty box" ? Item(box) : Item(box, Key());

            Touch(item);

            var inventory = Player<PlayerFieldItemInventory>();
            // Keys are counted under the key id and both box kinds under the gold box id.
            Assert.Equal(playerCount, inventory.GetItemCount(kind == "key" ? ItemID.Key_PortalKey_Circle : ItemID.PresentBox_Gold));
            Assert.Equal(sharedKeys, Stage<SharedPlayerFieldItemInventory>().GetItemCount(ItemID.Key_PortalKey_Circle));
            Assert.Equal(containers, inventory.ContainerInventory.Count);
        }

        [Fact]
        public void ADeadPlayerLeavesTheItemOnTheField()
        {
            StartStage();
            // Subtracting the full maximum HP takes health to zero.
            Nick.Condition.Health.Sub(Nick.Condition.MaxHp);
            var item = Item(Key());

            Touch(item);
            Frames(1);

            // The item is neither destroyed nor marked as got, and no key reaches the shared
            // stock.
            Assert.False(item == null);
            Assert.False(item.IsGot.Value);
            Assert.Equal(0, Stage<SharedPlayerFieldItemInventory>().GetItemCount(ItemID.Key_PortalKey_Circle));
        }

        /// <summary>
        /// Every portal is placed in area 1 and booted from the start; a null unlockKey means no
        /// key is needed.
        /// </summary>
        private static PortalData Portal(int number, string unlockKey) =>
            new PortalData(new StagePortalExcelRow { area = 1, number = number, isBootedFromTheBeginning = true, unlockKey = unlockKey });

        // A warp portal as its prefab holds it: its trigger, unlock director, charger, lock icons, key icon with its clips and parts.
        private static GameObject WarpPortal(int number)
        {
            var portal = Inactive(typeof(BoxCollider), typeof(Rigidbody), typeof(TriggerEventObserver), typeof(WarpPortal), typeof(PortalUnlockDirector), typeof(PortalCharger), typeof(PortalLockIconView),
                typeof(ConsumeItemIcon), typeof(UnityEngine.UI.Image), typeof(TMPro.TextMeshProUGUI), typeof(Animancer.AnimancerComponent), typeof(DG.Tweening.DOTweenAnimation));
            portal.GetComponent<BoxCollider>().isTrigger = true;
            portal.GetComponent<Rigidbody>().isKinematic = true;
            portal.transform.position = new Vector3(0f, 0f, 20f);
            // Number 2 matches the keyed entry of the structure data, so this object is that
            // portal.
            Set(portal.GetComponent<WarpPortal>(), ("portalNumber", number));
            Set(portal.GetComponent<ConsumeItemIcon>(), ("fadeInClip", new AnimationClip()), ("consumeClip", new AnimationClip()), ("fadeOutClip", new AnimationClip()));
            return Wiring.Wire(portal);
        }

        [Fact]
        public void AtAreaStartAKeylessPortalOpensAndAKeyedOneOpensOnlyOnceThePlayersPickedUpKeysPayForIt()
        {
            var structure = new StageStructure(1, 1);
            structure.SetPortalDatas(new[] { Portal(1, null), Portal(2, "Key_PortalKey_Circle@2") });
            // The structure is written into the stage list before StartStage, so the stage loads
            // with both portals.
            Serialized.Set(stageList, "stageStructureDatas", new[] { structure });
            var portal = WarpPortal(2);
            StartStage(area: portal);
            var conditions = Stage<PortalConditionRepository>();
            var failed = new List<PortalAddress>();
            Stage<PortalUnlocker>().OnRequestFailed.Subscribe(each => failed.Add(each.Address));
            // Portal 1 needs no key and is already open when the area starts.
            Assert.True(conditions.GetCondition(new PortalAddress(1, 1)).IsOpened);
            Assert.False(conditions.GetCondition(new PortalAddress(1, 2)).IsOpened);

            // The player, put on the locked portal, presses interact with one key, then with two.
            Nick.SetPosition(portal.transform.position);
            Touch(Item(Key()));
            // With only one key held, interacting fails and the failure reports portal 2's
            // address.
            Press(pad => pad.buttonSouth);
            Assert.Equal(new[] { new PortalAddress(1, 2) }, failed);
            Assert.False(conditions.GetCondition(new PortalAddress(1, 2)).IsOpened);
            Touch(Item(Key()));
            Press(pad => pad.buttonSouth);

            // The second key meets the requirement, and both keys are taken from the shared stock.
            Assert.True(conditions.GetCondition(new PortalAddress(1, 2)).IsOpened);
            Assert.Equal(0, Stage<SharedPlayerFieldItemInventory>().GetItemCount(ItemID.Key_PortalKey_Circle));
            // A third key is picked up and interact is pressed again, but the open portal makes no
            // new request. The failure list keeps its single entry, and the key count view shows
            // the one remaining key.
            Touch(Item(Key()));
            Press(pad => pad.buttonSouth);
            Assert.Single(failed);
            Assert.Equal(1, Stage<SharedPlayerFieldItemInventory>().GetItemCount(ItemID.Key_PortalKey_Circle));
            Assert.Equal("1", UnityEngine.Object.FindObjectOfType<PortalKeyCountView>().GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        // The stage map page that the in-stage page pushes opens on Select in play and closes on Select again.
        [Fact]
        public void SelectInPlayPausesTheStageAndOpensTheMapAndSelectAgainClosesItAndResumes()
        {
            StartStage();
            // The map page lives in the container named by InGameKeyData, with its BackGround
            // child inactive until the map opens.
            var maps = PageContainer.Find(Stage<InGameKeyData>().StageMapContainerKey);
            var background = Assert.Single(maps.Pages).transform.Find("BackGround").gameObject;
            var input = Nick.GamingInput.Input;

            // The first Select opens the map and pauses with time scale 0. It also switches the
            // player's input to the UI action map.
            Press(pad => pad.selectButton);
            Frames(1);
            Assert.True(Stage<StageMapModel>().IsOpened);
            Assert.True(project.Resolve<PauseEvent>().IsPause);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(background.activeSelf);
            Assert.Equal("UI", input.currentActionMap.name);

            // The second Select reverses all of this and restores the Gaming map.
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
            // The playlist starts after the stage loads so its state can be checked against the
            // focus events.
            var playlist = new GameObject("BGM").AddComponent<PlaylistController>();
            playlist.StartPlaylist("Stage");

            // Losing focus pauses the game and also pauses both the playlist and the MasterAudio
            // mixer.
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

            Press(pad => pad.startButton);
            Frames(1);

            Assert.True(Stage<InGameOptionModel>().IsOpened);
            Assert.True(project.Resolve<PauseEvent>().IsPause);
            Assert.Equal(0f, Time.timeScale);
            // The option model takes the same PlayerInput as the player's gaming input.
            Assert.Same(Nick.GamingInput.Input, Stage<OptionModel>().PlayerInput);
        }

        [Theory]
        [InlineData("not playing")]
        [InlineData("boss area")]
        public void NoMenuOpensNorPauseComesWhen(string situation)
        {
            // For "not playing" the wait stops while the iris opens; for "boss area" a null until
            // falls back to waiting for play.
            StartStage(situation == "boss area", situation == "boss area" ? null : IrisOpening);

            Press(pad => pad.selectButton);
            // Before play both Select and Start are pressed; in the boss area only Select is.
            if (situation != "boss area")
            {
                Assert.NotEqual(GameState.Playing, Stage<IGameState>().Current.Value);
                Press(pad => pad.startButton);
            }
            Frames(1);

            Assert.False(Stage<StageMapModel>().IsOpened);
            Assert.False(Stage<InGameOptionModel>().IsOpened);
            Assert.False(project.Resolve<PauseEvent>().IsPause);
            Assert.Equal(1f, Time.timeScale);
        }

        private static GameObject DeathPenaltySpawner()
        {
            var spawner = Inactive(typeof(DeathPenaltySpawner));
            // Normal's spawn time is 1 and the wait at area start is 1.5.
            Set(spawner.GetComponent<DeathPenaltySpawner>(), ("spawnSettings", Make<DeathPenaltySpawnSettings>(("spawnTimeNormal", 1f), ("spawnWaitTime", 1.5f))));
            return spawner;
        }

        [Fact]
        public void ThePenaltyTimerStartsAtTheDifficultysTimeRunsOnlyInPlayIsRaisedToTheWaitAtAreaStartAndThenRunsOut()
        {
            project.Resolve<SystemOptionSettings>().SetDifficulty(DifficultyType.Normal);
            // Stopping as soon as the stage exists lets the subscriptions below see the timer's
            // first values.
            StartStage(until: () => stage != null, common: DeathPenaltySpawner());
            var timer = Stage<DeathPenaltySpawnTimer>();
            var times = new List<float>();
            timer.RemainTime.Subscribe(times.Add);
            var finished = 0;
            timer.OnFinished.Subscribe(_ => finished++);

            Wiring.RunUntil(Playing, 300);
            // The timer is seen at 0 first, then at the Normal time of 1, then raised to the 1.5
            // wait.
            Assert.Equal(new[] { 0f, 1f, 1.5f }, times);
            Frames(30);
            // After 30 frames of play 1.0 remains, checked to two decimals.
            Assert.Equal(1f, timer.RemainTime.Value, 2);
            Frames(55);
            // The finish event fires between 85 and 95 frames of play, and only once.
            Assert.Equal(0, finished);
            Frames(10);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void ThePenaltyTimerStandsStillInABossArea()
        {
            project.Resolve<SystemOptionSettings>().SetDifficulty(DifficultyType.Normal);
            StartStage(true, common: DeathPenaltySpawner());

            Frames(30);

            // After 30 frames in a boss area the timer still holds the 1.5 wait.
            Assert.Equal(1.5f, Stage<DeathPenaltySpawnTimer>().RemainTime.Value, 3);
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, true)]
        public void AHiddenTomWhoseWorldWasFoundAtAnEarlierClearStaysHiddenAndCannotBeTalkedTo(int foundWorld, bool shown)
        {
            // A new game gives fresh repositories before the earlier find is recorded.
            Wiring.NewGame(project);
            // As ResultModel.SaveStageCondition records a Tom found in the cleared stage's world.
            project.Resolve<HiddenTomConditionRepository>().SetIsFind(foundWorld, true);
            var tom = Inactive(typeof(BoxCollider), typeof(Rigidbody), typeof(TriggerEventObserver), typeof(HiddenTom));
            tom.GetComponent<BoxCollider>().isTrigger = true;
            tom.GetComponent<Rigidbody>().isKinematic = true;
            tom.transform.position = new Vector3(0f, 0f, 30f);
            var model = new GameObject("Model");
            model.transform.SetParent(tom.transform);
            // The model child's active state is what shows or hides Tom.
            Set(tom.GetComponent<HiddenTom>(), ("model", model), ("enterTriggerEvent", tom.GetComponent<TriggerEventObserver>()));
            Wiring.Wire(tom);

            // His talk, the tutorial of his finds so far, said by him.
            Set((TutorialSettings)project.Resolve<ITutorialSettings>(), ("tutorialDataSet", new List<TutorialDataSet> { Set(new TutorialDataSet("HideTom02"), ("tutorialData", new List<TutorialData> { new MessageTutorialData("HideTom02", "Tom") })) }));

            StartStage(area: tom);
            // The speaker data is set after the stage loads, on the stage's MessageWindowData.
            Set(Stage<MessageWindowData>(), ("speakerDataList", new List<SpeakerData> { Make<SpeakerData>(("speakerID", "Tom"), ("iconReferenceSprite", new AssetReferenceSprite("Tom"))) }));
            // The player, put by Tom, presses interact, then submits his talk's message.
            Nick.SetPosition(tom.transform.position);
            // Two frames give the trigger time to register the player before interact is pressed.
            Frames(2);
            Press(pad => pad.buttonSouth);
            Frames(30);
            Press(pad => pad.buttonSouth);

            // The save holds the find for foundWorld either way. Tom's model is visible only when
            // that find is in a world other than this stage's.
            Assert.Contains(project.Resolve<SaveDataHolder>().GameSave.HiddenTomConditions, each => each.World == foundWorld && each.IsFind);
            Assert.Equal(shown, model.activeSelf);
            if (!shown)
            {
                // A hidden Tom also reports no find to the in-stage condition.
                Assert.False(Stage<IIngameHiddenTomCondition>().IsFind);
            }
        }

        [Fact]
        public void AClearedStageUnlocksOnlyItsOwnTutorials()
        {
            // Each row maps a cleared stage of world 1 to a tutorial name: stage 1 gives Shot and
            // stage 2 gives Kick.
            var stages = new[] { (1, "Shot"), (2, "Kick") }.Select(each => Make<TutorialConditionSettings.ClearedStage>(("world", 1), ("stage", each.Item1), ("tutorialName", each.Item2))).ToArray();
            Set((TutorialConditionSettings)project.Resolve<ITutorialConditionSettings>(), ("clearedStages", stages));
            project.Resolve<SaveLoadEvent>().NewGame();
            // Setting PlayerPrefab here means StartStage's ??= keeps this prefab.
            PlayerPrefab = ActorJobTests.Nick();
            Boss(stageList);
            StartStage(bossArea: true);

            // Stage 1-1's boss falls; its result pages save the clear.
            SequenceJobTests.ShootTheBoss();
            var save = project.Resolve<SaveDataHolder>().GameSave;
            // The wait ends once Shot is saved; Kick, which belongs to stage 2, must still be
            // absent.
            Wiring.RunUntil(() => save.ExistsTutorialName("Shot"), 600);
            Assert.False(save.ExistsTutorialName("Kick"));
        }
    }
}
