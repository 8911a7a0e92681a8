/*
 * Starts a stage at area 1 behind the loading screen. Execute sets the area, creates all players,
 * raises the stage-start event, loads the area and places players at its start point, and plays
 * the area intro if there is one. It then waits for preloads, starts music and enables players
 * before hiding loading, playing the iris-in and announcing that the area is playable.
 */
using Cinemachine;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class StageStartSequence : MonoBehaviour, IStageStartSequence
    {
        [SerializeField] CinemachineVirtualCamera sequenceCamera;

        [Inject] IAreaIntroSequencer areaIntroSequencer;
        [Inject] ICurrentAreaObject currentAreaObj;
        [Inject] IGamePlayerGenerator playerGenerator;
        [Inject] IAreaSceneLoader areaSceneLoader;
        [Inject] IAreaSequenceEventTrigger areaSequenceEvent;
        [Inject] ICurrentAreaSetter currentArea;
        [Inject] IPlayerList playerList;
        [Inject] IStageStartEventTrigger stageStartEvent;
        [Inject] IScreenService screenService;
        [Inject] IMultiplayerLocationResolver locationResolver;
        [Inject] IAreaObjectPreloaderRepository areaPreloaderRepository;
        
        void Awake()
        {
            // Kept off until LoadArea has placed the players.
            sequenceCamera.gameObject.SetActive(false);
        }

        public async UniTask Execute()
        {
            screenService.Loading.Show();

            // Area numbering starts at 1; World and Stage are read from the same setter below.
            currentArea.SetArea(1);

            playerGenerator.GenerateAllPlayers();
            // One frame lets the generated players settle before the list is used.
            await UniTask.DelayFrame(1);

            playerList.SetPlayersActive(false);

            // OnTriggerStageStart
            stageStartEvent.Notify();

            // 1面ロード。外面に移動しないので何もせずロード
            var w = currentArea.World;
            var s = currentArea.Stage;
            var a = currentArea.Area;
            await LoadArea(w, s, a);

            if (currentAreaObj.Current.EventScenes.HasIntro)
            {
                // イベント
                await areaIntroSequencer.Execute();
                // Loading is shown again after the intro, so the screen stays covered while
                // preloads finish below.
                screenService.Loading.Show();
            }

            areaSequenceEvent.NotifyAreaMissionTrigger();

            await UniTask.Yield();
            await areaPreloaderRepository.WaitLoadComplete();

            currentAreaObj.Current.BgmStarter.Play();
            playerList.SetPlayersActive(true);
            playerList.SetPlayersPlayable(true);
            playerList.SetPlayersPlayable(false);
            
            screenService.Loading.Hide();
            await screenService.IrisShot.IrisInAsync();

            // The camera is released only after the iris-in completes.
            sequenceCamera.gameObject.SetActive(false);
            areaSequenceEvent.NotifyAreaPlayable();
        }

        /// <summary>
        /// Loads the scene, announces the area start one frame later and waits another frame. It
        /// then puts every player at the area's StartPoint through the location resolver and points
        /// the sequence camera at that point.
        /// </summary>
        async UniTask LoadArea(int world, int stage, int area)
        {
            await areaSceneLoader.Load(world, stage, area);
            await UniTask.DelayFrame(1);

            areaSequenceEvent.NotifyAreaStarted();

            // ローディングを消すため
            await UniTask.DelayFrame(1);

            var startPoint = currentAreaObj.Current.StartPoint;

            for (int i = 0; i < playerList.Players.Count; i++)
            {
                var player = playerList.Players[i];
                
                // Each player gets its own position derived from the shared start point; all of
                // them share the start rotation.
                var pos = locationResolver.Resolve(startPoint.position, player);
                player.SetPosition(pos);
                player.SetRotation(startPoint.rotation);
            }

            sequenceCamera.m_Follow = currentAreaObj.Current.StartPoint;
            sequenceCamera.gameObject.SetActive(true);
        }
    }
}
