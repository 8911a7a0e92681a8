/*
 * Supplies the life-gauge presenter with player data and sprites by forwarding to injected
 * services. Player add and remove streams and the current player list come straight from the
 * player list, and the equipment slot list is exposed as is. Icon and gauge sprites are looked up
 * on each request, so nothing is cached here.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     プレイヤーの体力ゲージ MVPパターンのModel
    /// </summary>
    public class PlayerLifeGaugeModel : IPlayerLifeGaugeModel
    {
        [Inject] private IPlayerList                playerList;
        [Inject] private IPlayerLifeGaugeSpriteData playerLifeGaugeSpriteData;
        [Inject] private IPlayerEquipmentSlotList   playerEquipmentSlotList;
        [Inject] private IPlayerAbilitySlotList     abilitySlotList;
        [Inject] private IItemIconSpriteMasterData  itemIconSpriteMasterData;


        public IObservable<IPlayer> OnPlayerAdded => playerList.OnPlayerAdded;

        public IObservable<IPlayer> OnPlayerRemoved => playerList.OnPlayerRemoved;

        public IPlayerEquipmentSlotList PlayerEquipmentSlotList => playerEquipmentSlotList;

        public IReadOnlyList<IPlayer> Players => playerList.Players;

        /// <summary>
        /// Returns one sprite per ability slot of the given player, in slot order. An empty slot
        /// leaves a null entry, so the array length always equals the slot count.
        /// </summary>
        public Sprite[] GetAbilityIcons(int playerIndex)
        {
            AbilityItemData[] abilityItemDatas = abilitySlotList.GetAbilitySlot(playerIndex).Slots;

            Sprite[] sprites = new Sprite[abilityItemDatas.Length];

            for (int i = 0; i < abilityItemDatas.Length; i++)
            {
                AbilityItemData abilityItemData = abilityItemDatas[i];

                if (abilityItemData == null) continue;

                sprites[i] = itemIconSpriteMasterData.GetIconSprite(abilityItemData.ID);
            }

            return sprites;
        }


        /// <summary>
        /// The gauge sprite depends on max HP alone, not on current HP.
        /// </summary>
        public Sprite GetLifeGaugeSprite(int maxHp)
        {
            return playerLifeGaugeSpriteData.GetLifeGaugeSprite(maxHp);
        }
    }
}
