using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲームの進行状況を保有するインターフェース
    /// </summary>
    public interface IGameProgressHolder
    {
        /// <summary>
        /// いまの進行状況
        /// </summary>
        IGameProgress Progress { get; }

        /// <summary>
        /// ステージが選択された際に発行するイベント
        /// </summary>
        IObservable<IGameProgress> OnProgressChanged { get; }

        /// <summary>
        /// ステージがアンロック済みかどうか
        /// </summary>
        bool IsStageUnlocked(int world, int stage);
    }
}
