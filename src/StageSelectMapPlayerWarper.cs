/*
 * Keeps the non-leader players near the leader in multiplayer. Each frame while the map is
 * Playing, a follower whose bounds leave the main camera's view is warped onto the NavMesh beside
 * the leader. A teleport effect is spawned at the arrival point. With one player or outside the
 * Playing state, nothing happens.
 */
using UnityEngine;
using UnityEngine.AI;
using Zenject;

namespace Gardador.SBW
{
    public class StageSelectMapPlayerWarper : MonoBehaviour
    {
        /// <summary>
        /// Extents in world units tested around the player's center: x to the left and right, y up
        /// and down.
        /// </summary>
        [SerializeField]
        private Vector2 playerBoundsSize = new Vector2(5f, 2f);

        [SerializeField]
        private Vector3 playerCenterOffset = Vector3.zero;
        
        [SerializeField]
        private GameObject teleportOutEffectPrefab;
        
        [Inject]
        private IStageSelectMapPlayerList playerList;

        [Inject]
        private IStageSelectMapState stageSelectMapState;

        private Camera playerCamera;

        void Start()
        {
            playerCamera = Camera.main;
        }

        void Update()
        {
            if (playerList.Players.Count <= 1)
            {
                return;
            }

            if (stageSelectMapState.Current.Value != StageSelectMapState.Playing)
            {
                return;
            }

            // If several players report IsLeader, the last one in the list sets the position.
            var leaderPosition = Vector3.zero;

            foreach (var player in playerList.Players)
            {
                if (!player.IsLeader)
                {
                    continue;
                }

                leaderPosition = player.Transform.position;
            }

            foreach (var player in playerList.Players)
            {
                if (player.IsLeader)
                {
                    continue;
                }

                var playerCenter = player.Transform.position + playerCenterOffset;
                if (!IsPlayerInViewport(playerCamera, playerCenter, playerBoundsSize))
                {
                    // A random offset of up to 0.1 units keeps followers from landing on exactly
                    // the same point.
                    var originPlayerPosition = leaderPosition + Random.insideUnitSphere * 0.1f;
                    TryWarp(player, originPlayerPosition);
                }
            }
        }

        private bool TryWarp(IStageSelectMapPlayerSetter player, Vector3 warpTo)
        {
            // Snaps the target to the nearest NavMesh point within 1 unit. If there is none, the
            // player stays where it is and is tried again the next frame.
            var warpPositionSucceed = NavMesh.SamplePosition(warpTo, out var hit, 1f, NavMesh.AllAreas);
            if (!warpPositionSucceed)
            {
                return false;
            }

            var warpPosition = hit.position;
            player.SetPosition(warpPosition);

            Instantiate(teleportOutEffectPrefab, warpPosition, Quaternion.identity);
            return true;
        }

        /// <summary>
        /// The player counts as visible while any part of its bounding cross overlaps the 0 to 1
        /// viewport range. For example, a right edge at viewport x -0.1 means the player is fully
        /// off the left side.
        /// </summary>
        private bool IsPlayerInViewport(Camera camera, Vector3 playerCenter, Vector2 playerBounds)
        {
            Vector3 rightViewportPoint = camera.WorldToViewportPoint(playerCenter + Vector3.right * playerBounds.x);
            Vector3 leftViewportPoint = camera.WorldToViewportPoint(playerCenter + Vector3.left * playerBounds.x);
            Vector3 bottomViewportPoint = camera.WorldToViewportPoint(playerCenter + Vector3.down * playerBounds.y);
            Vector3 topViewportPoint = camera.WorldToViewportPoint(playerCenter + Vector3.up * playerBounds.y);

            return
                0f <= rightViewportPoint.x && leftViewportPoint.x <= 1f &&
                0f <= topViewportPoint.y && bottomViewportPoint.y <= 1f;
        }
    }
}
