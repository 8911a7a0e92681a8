/*
 * Picks a life gauge sprite from a maximum life value.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPlayerLifeGaugeSpriteData
    {
        /// <summary>プレイヤーが持つ最大体力により寿命ゲージの構成数を返す</summary>
        Sprite GetLifeGaugeSprite(int maxLifeValue);
    }
}
