using System;
using UniRx.Triggers;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 水平なカプセル当たり判定用インターフェイス
    /// </summary>
    public interface ITargetCapsuleCollider
    {
        Vector3 Position { get; }
        float TopRadius { get; }
        float BottomRadius { get; }
        float Height { get; }
        float StepHeight { get; }

        GameObject GameObject { get; }
    }

    /// <summary>
    /// <see cref="ITargetCapsuleCollider"/> に OnTrigger を追加したインターフェイス
    /// </summary>
    public interface ITargetCapsuleTriggerCollider : ITargetCapsuleCollider
    {
        /// <summary>
        /// 誰かに触れている場合にcolliderを渡す
        /// （型チェックして攻撃すること）
        /// OnTriggerエンター時
        /// </summary>
        IObservable<ITargetCapsuleCollider> OnTrigger { get; }

        /// <summary>
        /// 誰かに触っている場合にcolliderを渡す
        /// OnTriggerステイ時
        /// </summary>
        IObservable<ITargetCapsuleCollider> OnTriggerStay { get; }
    }

#if UNITY_EDITOR
    /// <summary>
    /// エディタでのみ使用する
    /// <see cref="ITargetCapsuleTriggerCollider"/> にデバック機能を追加したインターフェイス
    /// </summary>
    public interface ITargetCapsuleTriggerColliderDebug : ITargetCapsuleTriggerCollider
    {
        /// <summary>
        /// OnTriggerEnter が発行されたか、要検知
        /// </summary>
        bool OnTriggerEnterLog { get; }

        /// <summary>
        /// onTriggerStay が発行されたか、要検知
        /// </summary>
        bool OnTriggerStayLog { get; }
    }
#endif
}
