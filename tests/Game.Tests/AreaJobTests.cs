using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// What an area's scene objects do once the stage the game starts plays: its item spawn point and its tutorial trigger.
    /// </summary>
    public class AreaJobTests : SceneTest
    {
        // Stage 1-1 of a new game started as the game does, on the pad claimed at the title, with the given project and stage assets; area 1 holds
        // a floor and what the job places there. The pad's player once the stage plays.
        private Player Play(ScriptableObject[] projectAssets, Action<Scene> holds, params ScriptableObject[] assets)
        {
            var project = Project(projectAssets.Append(StageList(1)).ToArray());
            Wiring.NewGame(project);
            Wiring.GameBase();
            return PlayStage(project, StageList(1), PlayerPrefab ?? ActorJobTests.Nick(), false, holds, assets);
        }

        // The area's item spawn point spawns its item as the area starts; FieldItemFactory makes it from the prefab found at
        // its address, in the current area.
        [Fact]
        public void AnAreasItemSpawnPointSpawnsItsItemFromThePrefabAtItsAddressInTheArea()
        {
            var key = new FieldItemData(ItemID.Key_PortalKey_Circle, FieldItemType.Key, 0);
            var prefab = Prefabs.Create("PortalKeyItem", typeof(SphereCollider), typeof(FieldItemObject));
            Set(prefab.GetComponent<FieldItemObject>(), ("getTrigger", prefab.GetComponent<SphereCollider>()));
            var items = Make<ItemListData>(("items", new ItemData[] { key }), ("fieldItems", new[] { key }));
            Play(new ScriptableObject[] { items }, scene =>
            {
                var point = InScene(scene, new GameObject("ItemSpawnPoint", typeof(UniqueObjectID), typeof(ItemSpawnPoint)));
                point.transform.position = new Vector3(0f, 0f, 4f);
                Set(point.GetComponent<ItemSpawnPoint>(), ("directSpawnItem", key.ID), ("uniqueObjectID", point.GetComponent<UniqueObjectID>()), ("goldPresentItems", new ItemID[0]), ("placements", new ItemSpawnPoint.PlacementData[0]));
            }, Make<FieldItemPrefabListData>(("prefabDatas", new[] { Make<FieldItemPrefabData>(("id", key.ID), ("prefab", new AssetReferenceGameObject("PortalKeyItem"))) })));

            var area = (AreaObject)stage.Resolve<ICurrentAreaObject>().Current;
            var item = Assert.Single(area.GetComponent<AreaItemSpawner>().ItemObjList);
            Assert.NotSame(prefab, item.gameObject);
            Assert.Same(area.transform, item.gameObject.transform.parent);
            Assert.Same(key, item.Container.Item);
            Assert.False(item.IsGot.Value);
        }

        // Area 1's tutorial trigger announces the kick tutorial once the area is playable; the leader's trigger opens it (its
        // message pauses the stage till Submit) and records it; its key guide waits for the player's kick, made at a block in reach;
        // its end logs no exception.
        [Fact]
        public void AnAreasTutorialOpensForTheLeaderPausesForItsMessageThenWaitsForHisKickAndIsRecorded()
        {
            // StageCommon's snowball spawner, whose list the player's trigger reads.
            SceneHolds("StageCommon", scene => InScene(scene, Bound(typeof(SnowBallSpawner))), context: false);
            // The player prefab with its tutorial triggers.
            PlayerPrefab = ActorJobTests.Nick();
            PlayerPrefab.AddComponent<PlayerTutorialOpenTrigger>();
            Set(PlayerPrefab.AddComponent<PlayerTutorialActionTrigger>(), ("iceShooter", PlayerPrefab.GetComponent<PlayerIceShooter>()), ("kickAction", PlayerPrefab.GetComponent<PlayerKickAction>()),
                ("kickableFocus", PlayerPrefab.transform.Find("KickArea").GetComponent<PlayerKickableFocus>()), ("playerAim", PlayerPrefab.GetComponent<PlayerAim>()),
                ("drillKickAction", PlayerPrefab.GetComponent<PlayerDrillKick>()), ("playerWrapper", PlayerPrefab.GetComponent<PlayerWrapper>()));
            var steps = new List<TutorialData> { new MessageTutorialData("Tutorial_Kick", "Winda"), new KeyGuideTutorialData("Tutorial_Kick_Key", default, TutorialActionType.Kick) };
            var settings = Make<TutorialSettings>(("tutorialDataSet", new List<TutorialDataSet> { Set(new TutorialDataSet("Kick"), ("tutorialData", steps)) }));
            Play(new ScriptableObject[] { settings }, scene =>
            {
                var floor = InScene(scene, new GameObject("Floor")).AddComponent<BoxCollider>();
                floor.size = new Vector3(100f, 1f, 100f);
                floor.transform.position = new Vector3(0f, -0.5f, 0f);
                // A block in his kick's reach.
                var block = InScene(scene, new GameObject("SlideBlock", typeof(Rigidbody), typeof(BoxCollider), typeof(SlideBlock)));
                block.transform.position = new Vector3(0f, 0.5f, 1.5f);
                block.GetComponent<Rigidbody>().isKinematic = true;
                Set(block.GetComponent<SlideBlock>(), ("body", block.GetComponent<Rigidbody>()));
                Set(InScene(scene, new GameObject("KickTutorial")).AddComponent<InGameTutorialRegister>(), ("triggerType", InGameTutorialRegister.TriggerType.OnAreaPlayable), ("tutorialName", "Kick"));
            }, Make<MessageWindowData>(("speakerDataList", new List<SpeakerData> { Make<SpeakerData>(("speakerID", "Winda"), ("iconReferenceSprite", new AssetReferenceSprite("Winda"))) })));
            var pause = stage.Resolve<IPauseEvent>();

            Frames(30);
            var shown = PageContainer.Find("tutorialSubContainerKey");
            Assert.IsType<TutorialMessageView>(Assert.Single(shown.Pages));
            Assert.Contains("ja_kick", DarkTonic.MasterAudio.MasterAudio.PlayedSounds.Select(sound => sound.SoundGroupName));
            Assert.True(pause.IsPause);
            Assert.True(stage.Resolve<ISaveDataHolder>().GameSave.ExistsTutorialName("Kick"));

            ActorJobTests.Press(Gamepad.current.buttonSouth, 2);
            Frames(3);
            Assert.IsType<TutorialKeyGuideView>(Assert.Single(shown.Pages));
            Assert.False(pause.IsPause);
            var errors = Wiring.ErrorsWhile(() =>
            {
                ActorJobTests.Press(Gamepad.current.buttonWest, 2);
                Frames(5);
            });
            Assert.Empty(PageContainer.Find("tutorialContainerKey").Pages);
            Assert.DoesNotContain("Exception", errors);
        }
    }
}
