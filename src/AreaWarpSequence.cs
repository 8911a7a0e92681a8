/*
 * Runs two ways of moving players between areas: a direct area warp that places everyone at the
 * new area's start point, and a portal warp with gate-in and gate-out effects between two portals.
 * Both call WarpAreaInternal, which saves the old area's condition, swaps the scenes, restores any
 * saved condition and raises the finished and started events. Each path then runs the intro if the
 * area has one and raises the mission trigger. It ends with NotifyAreaPlayable once players are
 * placed.
 */
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using System;
using Cinemachine;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// エリアワープのシーケンス
    /// </summary>
    public class AreaWarpSequence : MonoBehaviour, IAreaWarpSequence
    {
        [SerializeField, SoundGroup]
        private string gatePlayerInSE = "";

        [SerializeField, SoundGroup]
        private string gatePlayerOutSE = "";

        [SerializeField]
        private GameObject teleportInEffectPrefab;

        [SerializeField]
        private GameObject teleportOutEffectPrefab;

        [SerializeField]
        private CinemachineVirtualCamera sequenceCamera;

        /// <summary>
        /// Set only in the gate-out step of a portal warp, so it keeps the last portal destination
        /// even after later direct area warps.
        /// </summary>
        public PortalAddress LastWarpedPortalAddress { get; private set; }

        [Inject]
        private IAreaIntroSequencer areaIntroSequencer; 

        [Inject]
        private IPlayerList playerList;

        [Inject]
        private IAreaSceneLoader areaSceneLoader;

        [Inject]
        private ICurrentAreaSetter currentArea;

        [Inject]
        private ICurrentAreaObject currentAreaObject;

        [Inject]
        private IAreaSequenceEventTrigger areaSequenceEvent;

        [Inject]
        private IStageContinueEventTrigger stageContinueEvent;

        [Inject]
        private IScreenService screenService;

        [Inject]
        private IPortalList portalList;

        [Inject]
        private IAreaConditionRepository areaConditionRepository;

        [Inject]
        private IMultiplayerLocationResolver locationResolver;

        [Inject]
        private IAreaObjectPreloaderRepository areaPreloaderRepository;

        /// <summary>
        /// The area change happens behind the loading screen with players inactive until the area
        /// preloader finishes. The location resolver gives each player its own position derived
        /// from the start point.
        /// </summary>
        public async UniTask ExecuteWarpArea(int world, int stage, int area)
        {
            screenService.Loading.Show();
            playerList.SetPlayersActive(false);

            await this.WarpAreaInternal(world, stage, area);

            var startPoint = currentAreaObject.Current.StartPoint;
            for (int i = 0; i < playerList.Players.Count; i++)
            {
                var player = playerList.Players[i];
                var resolvedPos = locationResolver.Resolve(startPoint.position, player);
                player.SetPosition(resolvedPos);
            }

            sequenceCamera.m_Follow = startPoint;
            sequenceCamera.gameObject.SetActive(true);

            if (currentAreaObject.Current.EventScenes.HasIntro)
            {
                await areaIntroSequencer.Execute();
            }

            // Boss areas show the loading screen again, and it stays up through the preloader wait
            // below.
            if (currentAreaObject.Current.IsBossArea)
            {
                screenService.Loading.Show();
            }

            areaSequenceEvent.NotifyAreaMissionTrigger();

            await UniTask.Yield();
            await this.areaPreloaderRepository.WaitLoadComplete();

            playerList.SetPlayersActive(true);
            playerList.SetPlayersPlayable(true);
            playerList.SetPlayersPlayable(false);

            screenService.Loading.Hide();
            await screenService.Fade.FadeInAsync();
            sequenceCamera.gameObject.SetActive(false);

            areaSequenceEvent.NotifyAreaPlayable();
        }

        public async UniTask ExecuteWarpPortal(PortalAddress from, PortalAddress to)
        {
            await this.PlayerGateIn(from, to);

            screenService.Loading.Show();

            // A portal warp stays in the current world and stage; only the area number comes from
            // the destination address.
            int currentWorld = currentArea.World;
            int currentStage = currentArea.Stage;
            int area = to.Area;

            await this.WarpAreaInternal(currentWorld, currentStage, area);

            if (currentAreaObject.Current.EventScenes.HasIntro)
            {
                await areaIntroSequencer.Execute();
            }

            areaSequenceEvent.NotifyAreaMissionTrigger();

            await this.PlayerGateOut(from, to);

            areaSequenceEvent.NotifyAreaPlayable();
        }

        /// <summary>
        /// Places all players at the destination portal and waits two frames with the camera on the
        /// portal before hiding the loading screen. After one more second it restores every player
        /// who is not dead and plays the exit effect and sound.
        /// </summary>
        private async UniTask PlayerGateOut(PortalAddress from, PortalAddress to)
        {
            var targetPortal = portalList.GetPortal(to);

            this.LastWarpedPortalAddress = to;

            var cameraTarget = targetPortal.transform.position;
            for (int i = 0; i < playerList.Players.Count; i++)
            {
                var player = playerList.Players[i];
                var resolvedPos = locationResolver.Resolve(cameraTarget, player);
                player.SetPosition(resolvedPos);
            }

            sequenceCamera.m_Follow = targetPortal.transform;
            sequenceCamera.gameObject.SetActive(true);

            await UniTask.DelayFrame(
                2, PlayerLoopTiming.Update);
            screenService.Loading.Hide();

            await UniTask.Delay(TimeSpan.FromSeconds(1));

            // Dead players stay inactive and unplayable, as left by the gate-in step.
            foreach (var player in playerList.Players)
            {
                if (player.Condition.IsDead)
                {
                    continue;
                }
                player.SetPlayable(true);
                player.SetActive(true);
            }

            UnityEngine.Object.Instantiate(this.teleportOutEffectPrefab, targetPortal.transform.position,
                                           targetPortal.transform.rotation);
            MasterAudio.PlaySoundAndForget(this.gatePlayerOutSE);

            this.sequenceCamera.gameObject.SetActive(false);

            await UniTask.Yield();
        }

        /// <summary>
        /// Disables every player, spawns the entry effect and sound at the source portal, and waits
        /// one second before the caller shows the loading screen.
        /// </summary>
        private async UniTask PlayerGateIn(PortalAddress from, PortalAddress to)
        {
            await UniTask.Yield();

            foreach (var player in playerList.Players)
            {
                player.SetPlayable(false);
                player.SetActive(false);
            }

            var playerForm = portalList.GetPortal(from);

            UnityEngine.Object.Instantiate(this.teleportInEffectPrefab, playerForm.transform.position,
                playerForm.transform.rotation);
            MasterAudio.PlaySoundAndForget(this.gatePlayerInSE);

            await UniTask.Delay(TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// Order matters here. The condition is saved while the old area object is still current,
        /// and the finished event goes out before Unload. The area number is updated before the new
        /// scene loads. A condition is restored only if the repository holds one for the target
        /// area; otherwise the area stays as loaded. The single-frame waits separate loading from
        /// the started event, and the started event from the caller's next step.
        /// </summary>
        private async UniTask WarpAreaInternal(int world, int stage, int area)
        {
            // currentArea.Area still holds the area being left, because SetArea is only called
            // further down.
            var areaCondition = areaConditionRepository.GetCondition(currentArea.Area);
            currentAreaObject.Current.Save(areaCondition);

            this.stageContinueEvent.SetIsContinue(false);

            areaSequenceEvent.NotifyAreaFinished();

            await areaSceneLoader.Unload();

            currentArea.SetArea(area);

            await areaSceneLoader.Load(world, stage, area);

            if (this.areaConditionRepository.HasCondition(area))
            {
                var loadCondition = this.areaConditionRepository.GetCondition(area);
                currentAreaObject.Current.Load(loadCondition);
            }

            await UniTask.DelayFrame(
                1, PlayerLoopTiming.Update);

            areaSequenceEvent.NotifyAreaStarted();

            await UniTask.DelayFrame(
                1, PlayerLoopTiming.Update);
        }
    }
}
