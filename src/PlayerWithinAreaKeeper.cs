/*
 * Sends the player back inside the play area whenever they are outside it during play. On each
 * frame that the area observer reports the player outside, with the game in the Playing state and
 * an active A* pathfinding instance, it looks up the graph point nearest the camera's target point
 * and asks PlayerWarp to warp there. PlayerWarp rejects the call while a warp is running, so
 * calling it again every frame starts no second warp.
 */
using UnityEngine;
using UnityEngine.AI;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerWithinAreaKeeper : MonoBehaviour
    {
        [SerializeField] private WithinAreaObserver withinAreaObserver = null;
        [SerializeField] private PlayerWarp playerWarp = null;

        [Inject]
        private IGameState gameState = null;
        [Inject]
        private IPlayerCamera playerCamera = null;

        private void Update()
        {
            if (withinAreaObserver.IsWithinArea.Value)
            {
                return;
            }
            if (gameState.Current.Value != GameState.Playing)
            {
                return;
            }
            if (AstarPath.active == null)
            {
                return;
            }

            var nnInfo = AstarPath.active.GetNearest(playerCamera.TargetPoint);
            // The TryWarp result is not checked; if the warp is refused, such as while dead or on
            // a ball, the call is repeated next frame while the player is still outside.
            playerWarp.TryWarp(nnInfo.position);
        }
    }
}
