/*
 * Spawns one player object for each assigned input slot and picks each prefab from a character
 * type based on that slot's equipment. GenerateAllPlayers first destroys everything in the players
 * list. It then walks the slot indices up to PlayerInputAssigner.MaxPlayerCount. GeneratePlayer
 * instantiates the matching prefab under this transform, initializes it with the slot's
 * PlayerInput, and records it so the next regeneration can remove it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Zenject;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーキャラクターを生成するクラス
    /// </summary>
    public class GamePlayerGenerator : MonoBehaviour, IGamePlayerGenerator, IPlayerParent
    {
        /// <summary>
        /// Inspector pairing of a character type with the prefab to instantiate for it;
        /// GetPlayerPrefab uses the first pair whose type matches.
        /// </summary>
        [Serializable]
        public class PrefabBindings
        {
            [SerializeField] private PlayerCharacterType character;
            [SerializeField] private GameObject prefab;

            public PlayerCharacterType Character => character;
            public GameObject Prefab => prefab;
        }

        [SerializeField] private PrefabBindings[] prefabBindings;

        [Inject] private IPlayerEquipmentSlotList equipmentSlotList;
        [Inject] private IItemDataRepository itemDataRepository;
        [Inject] private IPlayerInputAssigner inputAssigner;

        public Transform Parent => transform;

        // プレイヤーオブジェクトリスト
        private List<Player> players = new List<Player>();

        public void GenerateAllPlayers()
        {
            // Clearing first means a repeated call replaces the players instead of adding to them.
            DestroyPlayers();

            // アサインされている分だけプレイヤーキャラを生成
            for (var i = 0; i < PlayerInputAssigner.MaxPlayerCount; i++)
            {
                var assign = inputAssigner.GetInputAssign(i);

                if (assign.IsAssigned)
                {
                    // 装備からキャラクター選出
                    var character = GetCharacterType(i);

                    GeneratePlayer(assign.Input, character);
                }
            }

            // プレイヤーが一人もいなかったら、PlayerOne を強制生成させる
            if (players.Count <= 0)
            {
                // Falls back to slot 0 even when it is unassigned, so the scene is not left
                // without a player; its input is whatever GetInputAssign(0) holds.
                var playerIndex = 0;
                var assign = inputAssigner.GetInputAssign(playerIndex);

                GeneratePlayer(assign.Input, GetCharacterType(playerIndex));
            }
        }

        public void GeneratePlayer(PlayerInput input, PlayerCharacterType character)
        {
            // Spawned at the world origin with no rotation and parented to this transform, which
            // is also what Parent exposes.
            var playerObj = Instantiate(GetPlayerPrefab(character), Vector3.zero,
                Quaternion.identity, transform);
            var player = playerObj.GetComponent<Player>();

            // プレイヤーをPlayerInput情報に紐づけて初期化
            player.Initialize(input);

            // リストに追加
            players.Add(player);
        }


        /// <summary>
        /// スロットにセットした装備品からプレイヤーキャラタイプを選出する
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private PlayerCharacterType GetCharacterType(int index)
        {
            var slot = equipmentSlotList.GetEquipmentSlot(index);
            var windaCostume = itemDataRepository.GetItemData(ItemID.Costume_Winda) as EquipmentCostumeItemData;

            // ウィンダの衣装を着ていたらウィンダキャラ生成
            if (slot.HasCostume(windaCostume))
                return PlayerCharacterType.Winda;

            // Without the costume, the slot index is cast straight to the enum, so slot i maps to
            // the character whose underlying value is i.
            return (PlayerCharacterType)index;
        }


        private GameObject GetPlayerPrefab(PlayerCharacterType character)
        {
            foreach (var binding in prefabBindings)
            {
                if (binding.Character == character)
                    return binding.Prefab;
            }

            // Reached when no binding lists the character; the caller passes this result directly
            // to Instantiate.
            return null;
        }

        private void DestroyPlayers()
        {
            foreach (var player in players)
            {
                // Unity defers the actual destruction to the end of the frame, while the list
                // below is cleared at once.
                Destroy(player.gameObject);
            }

            players.Clear();
        }
    }
}
