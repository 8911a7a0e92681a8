using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 持つことができるクラスのインターフェース
    /// </summary>
    public interface IHoldable : IFieldObject
    {
        /// <summary>
        /// 半径
        /// </summary>
        float Radius { get; }

        /// <summary>
        /// 保持後の相対位置
        /// </summary>
        Vector3 HoldOffset { get; }

        /// <summary>
        /// 接続が切れた時に発行するイベント
        /// </summary>
        IObservable<Unit> OnConnectionBroken { get; }

        /// <summary>
        /// コライダー
        /// </summary>
        Collider Collider { get; }

        /// <summary>
        /// 運搬可能かどうか
        /// </summary>
        bool CanHold();

        /// <summary>
        /// 持つ
        /// </summary>
        /// <param name="holder"> 持ってくれる相手 </param>
        void Hold(IHolder holder = null);

        /// <summary>
        /// 持たなくする
        /// </summary>
        void Unhold();
    }
}
