using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// キーガイドの表示をコントロールするインターフェース
    /// </summary>
    public interface IHiddenSushiCoinKeyGuideController
    {
        /// <summary>
        /// 交差開始
        /// </summary>
        void EnterPlayer(int sushiCoinId, int playerId, Transform target);

        /// <summary>
        /// 交差終了
        /// </summary>
        void ExitPlayer(int sushiCoinId, int playerId);

        /// <summary>
        /// コイン取得したときにKeyガイドを消す
        /// </summary>
        void HideGuideAcquireCoin(int sushiCoinId);

        /// <summary>
        /// ガイド表示
        /// </summary>
        IObservable<(int SushiCoinId, Transform Target)> OnShowGuide();

        /// <summary>
        /// ガイド非表示
        /// </summary>
        IObservable<int> OnHideGuide();
    }
}
