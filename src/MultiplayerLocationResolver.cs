/*
 * Shifts a warp destination per player and searches around a point for a clear spot to land.
 * Resolve places each player on a circle of radius margin around the warp point, using the input
 * playerIndex and the player count, but only when the player list reports multiplayer.
 * ResolveWarpPoint casts short horizontal rays in four directions against the Ground, FieldWall
 * and Obstacle layers. It returns the first unblocked end point that has something on those layers
 * below it, and otherwise returns the point raised by two units.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class MultiplayerLocationResolver : MonoBehaviour , IMultiplayerLocationResolver
    {
        [Inject]
        private IPlayerList playerList;

        [SerializeField]
        private float margin = 1.5f;

        public Vector3 Resolve(Vector3 warpPoint, IPlayer player)
        {
            //マルチプレイヤーじゃないなら移動させない
            Vector3 offset = Vector3.zero;

            if (playerList.IsMultiPlayerExsists())
            {
                var count = playerList.Players.Count;
                var order = player.GamingInput.Input.playerIndex;

                // The circle is split into equal steps. With 4 players the step is π/2, so index 1
                // gets offset (cos π/2, sin π/2) × 1.5 = (0, 1.5) on x and z. An index equal to
                // count wraps back onto index 0's spot.
                var angle = (Mathf.PI * 2) / count;

                //マルチプレイヤーである場合は、参加人数と参加している順番に基づいて座標に加算する
                offset.x = Mathf.Cos(angle * order) * margin;
                offset.z = Mathf.Sin(angle * order) * margin;
            }


            return warpPoint + offset;
        }

        public Vector3 ResolveWarpPoint(Vector3 warpPoint)
        {
            //全方向のレイ
            int layerMask = 1 << LayerMask.NameToLayer("Ground");
            layerMask |= (1 << LayerMask.NameToLayer("FieldWall"));
            layerMask |= (1 << LayerMask.NameToLayer("Obstacle"));
            var distance = 2.0f;

            // The probe order is whatever Shuffle returns, so when several directions are free,
            // that order decides which one is tried first.
            var directions = new Vector3[] { Vector3.forward, Vector3.back, Vector3.right, Vector3.left }.Shuffle();
            var searchedDirections = new System.Collections.Generic.List<Vector3>();

            foreach (var direction in directions)
            {
                //何にもぶつからないなら採用
                if (!Physics.Raycast(warpPoint, direction, distance, layerMask, QueryTriggerInteraction.Ignore))
                {
                    // Only directions with nothing within 2 units are kept, and their end points
                    // are then tested for ground.
                    searchedDirections.Add(direction);
                }
            }


            //次に下へむかってレイを飛ばす
            var hitDistance = 10;

            foreach (var searchedDirection in searchedDirections)
            {
                // The candidate sits at the end of the clear horizontal ray. It is accepted only
                // if a downward ray of 10 units hits one of the masked layers, so a spot beside a
                // drop is rejected.
                var point = warpPoint + (searchedDirection * distance);

                if (Physics.Raycast(point, Vector3.down, hitDistance, layerMask, QueryTriggerInteraction.Ignore))
                {
                    return point;
                }
            }


            //見つけられなかったら
            return warpPoint + (Vector3.up * 2);
        }
    }
}
