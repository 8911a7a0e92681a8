/*
 * Creates and drives one key guide view per coin id in response to the controller's show and hide
 * events. A view is made under this object on the first show for its coin id, cached in the
 * dictionary and reused afterwards. Hide events act only on views already created.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class HiddenSushiCoinKeyGuidePresenter : MonoBehaviour
    {
        [SerializeField] private GameObject keyGuidePrefab;

        [Inject] private IHiddenSushiCoinKeyGuideController hiddenSushiCoinKeyGuideController;

        private Dictionary<int, HiddenSushiCoinKeyGuideView> keyGuideDictionary = new Dictionary<int, HiddenSushiCoinKeyGuideView>();

        private void Start()
        {
            hiddenSushiCoinKeyGuideController.OnShowGuide()
                .TakeUntilDestroy(this)
                .Subscribe(showGuide =>
                {
                    ShowKeyGuide(showGuide.SushiCoinId, showGuide.Target).Forget();
                });

            hiddenSushiCoinKeyGuideController.OnHideGuide()
                .TakeUntilDestroy(this)
                .Subscribe(sushiCoinId =>
                {
                    if (keyGuideDictionary.TryGetValue(sushiCoinId, out var keyGuide))
                    {
                        keyGuide.HideGuide();
                    }
                });
        }

        private async UniTask ShowKeyGuide(int sushiCoinId, Transform target)
        {
            // An existing view is shown again only while it is hidden, so repeated show events do
            // nothing.
            if (keyGuideDictionary.TryGetValue(sushiCoinId, out var keyGuide))
            {
                if (keyGuide.IsShowing == false)
                {
                    keyGuide.ShowKeyGuide(target);
                }
                return;
            }
            keyGuide = Instantiate(keyGuidePrefab, transform).GetComponent<HiddenSushiCoinKeyGuideView>();
            // The entry is registered before the await, so a second show during the wait finds it
            // instead of creating a duplicate view.
            keyGuideDictionary.Add(sushiCoinId, keyGuide);

            var cancelToken = this.GetCancellationTokenOnDestroy();

            // このすし候補ガイドが出現すると、
            // すしマップパーツのOnEnableが走りMapPartsのDisableが同フレーム中に指示されてしまい
            // すし候補ガイドのInstantiateの完了が走るがMapPartsがDisableな状態になる
            // MapPartsがDisableなのでStageMapもDisableとなり、すし候補ガイドのSetParent処理が無視されてしまう
            // そのため、1フレームYieldを入れる必要がある
            await UniTask.Yield(PlayerLoopTiming.Update, cancelToken);

            keyGuide.ShowKeyGuide(target);
        }
    }
}
