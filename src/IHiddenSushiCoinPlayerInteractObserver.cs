using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 隠し寿司コインのプレイヤーインタラクトを監視できるインターフェース
    /// </summary>
    public interface IHiddenSushiCoinPlayerInteractObserver
    {
        /// <summary>
        /// インタラクトするとき
        /// </summary>
        IObservable<int> OnPlayerInteract();
    }
}
