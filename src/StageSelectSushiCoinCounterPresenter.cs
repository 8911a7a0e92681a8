/*
 * Forwards each (current, add) pair from OnAddCoin to the view's PlayAcquisitionEffect until this
 * object is destroyed.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// StageSelectのスシコインの所持数に関するUIの操作をする
    /// </summary>
    public class StageSelectSushiCoinCounterPresenter : MonoBehaviour
    {
        [SerializeField] private StageSelectSushiCoinCounterView stageSelectSushiCoinCounterView;

        [Inject] private IStageSelectSushiCoinCounterObserver stageSelectSushiCoinCounter;

        private void Start()
        {
            stageSelectSushiCoinCounter.OnAddCoin()
                .TakeUntilDestroy(this)
                .Subscribe(sushiCoin =>
                {
                    stageSelectSushiCoinCounterView.PlayAcquisitionEffect(sushiCoin.current, sushiCoin.add);
                });
        }
    }
}
