/*
 * Supplies the life gauge UI with the player list and its add and remove streams, equipment slots,
 * a gauge sprite chosen by maximum HP, and ability icons for a player index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPlayerLifeGaugeModel
    {
        IObservable<IPlayer> OnPlayerAdded { get; }
        IObservable<IPlayer> OnPlayerRemoved { get; }
        
        IPlayerEquipmentSlotList PlayerEquipmentSlotList { get; }
        
        IReadOnlyList<IPlayer> Players { get; }

        /// <summary>プレイヤーが持つ最大体力により寿命ゲージの構成数を変える</summary>
        Sprite GetLifeGaugeSprite(int maxHp);
        
        /// <summary>アビリティのアイコン一覧</summary>
        Sprite[] GetAbilityIcons(int playerIndex);
    }
}
