/*
 * Declares a damage target that exposes its GameObject and applies a Damage value, returning a
 * DamageResult.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IDamageApplicable
    {
        /// <summary>
        /// プレイヤー自身のオブジェクトを取得する
        /// </summary>
        GameObject gameObject { get; }

        /// <summary>
        /// プレイヤーがダメージを受ける処理
        /// </summary>
        DamageResult ApplyDamage(Damage damage);
    }
}
