/*
 * Passes each AddCoin(current, add) call on to OnAddCoin subscribers through one Subject. The
 * controller and observer sides are implemented explicitly, so a caller holding one interface sees
 * only its own half. The Subject is disposed in Dispose.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// IStageSelectSushiCoinCounterController, IStageSelectSushiCoinCounterObserverの実装
    /// SushiCoinの追加が小さい数字から大きな数字に増えるのをトリガーに，UIで表示数が徐々に増えるようにする
    /// スシコインはステージで取得したらすぐに増えてしまうため，UIの操作をクラスとして独立させる
    /// </summary>
    public class StageSelectSushiCoinCounterController : IStageSelectSushiCoinCounterController, IStageSelectSushiCoinCounterObserver, IDisposable
    {
        private readonly Subject<(int current, int add)> onAddCoin = new Subject<(int current, int add)>();

        IObservable<(int current, int add)> IStageSelectSushiCoinCounterObserver.OnAddCoin() => onAddCoin;
        void IStageSelectSushiCoinCounterController.AddCoin(int current, int add)
        {
            onAddCoin.OnNext((current, add));
        }

        public void Dispose()
        {
            onAddCoin.Dispose();
        }
    }
}
