/*
 * Restarts play in the current area after a continue, behind the loading screen. Execute saves the
 * area's state, marks the continue, reloads the same world, stage and area, and restores saved
 * state. It then places every player at the start point or at the last warped portal. Finally it
 * waits for preloads, starts music, hands control back, hides loading and plays the iris-in before
 * announcing that the area is playable.
 */
using Cinemachine;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class StageContinueSequence : MonoBehaviour, IStageContinueSequence
    {
        [SerializeField] CinemachineVirtualCamera sequenceCamera;

        [Inject] IAreaWarpSequence areaWarpSequence;
        [Inject] IStageContinueEventTrigger stageContinueEvent;
        [Inject] IAreaSequenceEventTrigger areaSequenceEvent;
        [Inject] IAreaSceneLoader areaSceneLoader;
        [Inject] ICurrentArea currentArea;
        [Inject] ICurrentAreaObject currentAreaObject;
        [Inject] IPlayerList playerList;
        [Inject] IPortalList portalList;
        [Inject] IScreenService screenService;
        [Inject] IAreaConditionRepository areaConditionRepository;
        [Inject] IMultiplayerLocationResolver locationResolver;
        [Inject] IAreaObjectPreloaderRepository areaPreloaderRepository;
        
        void Awake()
        {
            // The sequence camera stays off until Execute has placed the players.
            sequenceCamera.gameObject.SetActive(false);
        }

        public async UniTask Execute()
        {
            screenService.Loading.Show();

            var currentAreaCondition = areaConditionRepository.GetCondition(currentArea.Area);
            // Saved before the reload so the state can be restored into the newly loaded area
            // object below.
            currentAreaObject.Current.Save(currentAreaCondition);

            // Set before the finish notification so listeners can tell that this finish is a
            // continue.
            stageContinueEvent.SetIsContinue(true);

            areaSequenceEvent.NotifyAreaFinished();
            playerList.SetPlayersActive(false);
            
            var w = currentArea.World;
            var s = currentArea.Stage;
            var a = currentArea.Area;
            // World, stage and area are read before loading, so the same area is reloaded.
            await areaSceneLoader.Load(w, s, a);

            if (areaConditionRepository.HasCondition(a))
            {
                var condition = areaConditionRepository.GetCondition(a);
                currentAreaObject.Current.Load(condition);
            }
            
            // Each notification goes out one frame after the previous step, so listeners run
            // against the loaded scene.
            await UniTask.DelayFrame(1);
            areaSequenceEvent.NotifyAreaStarted();

            await UniTask.DelayFrame(1);
            areaSequenceEvent.NotifyAreaMissionTrigger();

            var startPotision = currentAreaObject.Current.StartPoint;
            var portalAddress = areaWarpSequence.LastWarpedPortalAddress;
            // Falls back to the area's StartPoint when no portal was warped through or the address
            // no longer resolves to a portal in the list.
            if (portalAddress != null)
            {
                var portal = portalList.GetPortal(portalAddress);
                if (portal != null)
                {
                    startPotision = portal.transform;
                }
            }

            for (int i = 0; i < playerList.Players.Count; i++)
            {
                var player = playerList.Players[i];

                // Each player gets its own position derived from the shared start point; all of
                // them share the start rotation.
                var pos = locationResolver.Resolve(startPotision.position, player);
                player.SetPosition(pos);
                player.SetRotation(startPotision.rotation);
            }
            sequenceCamera.m_Follow = startPotision;
            sequenceCamera.gameObject.SetActive(true);

            await UniTask.Yield();
            // The yield gives the placement a frame to take effect before waiting on the area
            // preloads.
            await areaPreloaderRepository.WaitLoadComplete();

            currentAreaObject.Current.BgmStarter.Play();
            playerList.SetPlayersActive(true);
            playerList.SetPlayersPlayable(true);

            screenService.Loading.Hide();
            // The camera is turned off only after the iris-in finishes, so the view holds on the
            // start point during the transition.
            await screenService.IrisShot.IrisInAsync();
            
            sequenceCamera.gameObject.SetActive(false);
            areaSequenceEvent.NotifyAreaPlayable();
        }
    }
}
