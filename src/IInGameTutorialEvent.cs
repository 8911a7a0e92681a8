using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// チュートリアル関係のイベントを所有するインターフェース
    /// </summary>
    public interface IInGameTutorialEvent
    {
        /// <summary>
        /// 表示すべきチュートリアルの名前を受け取ったタイミング
        /// </summary>
        IObservable<string> OnRecieved { get; }

        /// <summary>
        /// スクリーンを隠している状態かどうか
        /// </summary>
        IReadOnlyReactiveProperty<bool> IsScreenCovered { get; }

        /// <summary>
        /// エリア移動が後に予定されているかどうか
        /// </summary>
        IReadOnlyReactiveProperty<bool> IsScheduledOnAreaPlayable { get; }
    }
}
