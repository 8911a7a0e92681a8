/*
 * Rebuilds the map's player characters from the current input assignments. GenerateAllPlayers
 * first destroys every existing player, remembering its position and rotation by slot. It then
 * spawns one player per assigned input slot, restoring the remembered pose or placing the player
 * at the given start position. Each spawned player is registered in three places kept in step: the
 * camera target group, the shared player list, and the local list that later lookups search.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    public class StageSelectMapPlayerGenerator : MonoBehaviour, IStageSelectMapPlayerGenerator
    {
        [SerializeField] private StageSelectMapPlayer prefab = null;
        [SerializeField] private CinemachineTargetGroup targetGroup = null;
        [Inject] private IPlayerInputAssigner inputAssigner = null;
        [Inject] private IStageSelectMapPlayerListSetter playerListSetter = null;
        [Inject] private IPlayerLeaderConditionSetter playerLeaderCondition = null;

        private readonly List<StageSelectMapPlayer> players = new List<StageSelectMapPlayer>();

        public void GenerateAllPlayers(Vector3 firstPosition)
        {
            // The leader check runs before any spawn, because GeneratePlayer reads LeaderIndex to
            // set each player's camera weight.
            playerLeaderCondition.ValidateLeaderPlayer();
            var transformHolder = new Dictionary<int, (Vector3 position, Quaternion rotation)>();

            // Slots are matched by the player's Index. A pose is saved only for slots that
            // currently have a player, and each slot is visited once, so the dictionary never gets
            // a duplicate key.
            for (int i = 0; i < PlayerInputAssigner.MaxPlayerCount; i++)
            {
                if (TryGetPlayer(i, out var mapPlayer) == false)
                {
                    continue;
                }
                transformHolder.Add(i, (mapPlayer.transform.position, mapPlayer.transform.rotation));
                DestroyPlayer(mapPlayer);
            }

            for (int i = 0; i < PlayerInputAssigner.MaxPlayerCount; i++)
            {
                var assign = inputAssigner.GetInputAssign(i);
                if (assign.IsAssigned == false)
                {
                    continue;
                }
                var player = GeneratePlayer(assign.Input);
                // A slot that had a player keeps its old pose. A newly assigned slot, such as slot
                // 2 joining while slots 0 and 1 already existed, starts at firstPosition with the
                // identity rotation it was instantiated with.
                if (transformHolder.TryGetValue(i, out var transform))
                {
                    player.SetPosition(transform.position);
                    player.SetRotation(transform.rotation);
                }
                else
                {
                    player.SetPosition(firstPosition);
                }
            }
        }

        private IStageSelectMapPlayerSetter GeneratePlayer(PlayerInput input)
        {
            var player = Instantiate(prefab, Vector3.zero, Quaternion.identity, transform);
            player.SetInput(input);
            // Only the leader gets weight 1 in the target group. The others get 0, so they do not
            // pull the camera's framing.
            var weight = playerLeaderCondition.LeaderIndex == input.playerIndex ? 1.0f : 0;
            targetGroup.AddMember(player.transform, weight, 1);
            playerListSetter.Add(player);
            players.Add(player);
            return player;
        }

        private bool TryGetPlayer(int index, out StageSelectMapPlayer mapPlayer)
        {
            // Returns the first player with that index, or null and false when there is none.
            mapPlayer = players.Where(x => x.Index == index).FirstOrDefault();
            return mapPlayer != null;
        }

        private void DestroyPlayer(StageSelectMapPlayer mapPlayer)
        {
            targetGroup.RemoveMember(mapPlayer.transform);
            playerListSetter.Remove(mapPlayer);
            players.Remove(mapPlayer);
            Destroy(mapPlayer.gameObject);
        }
    }
}
