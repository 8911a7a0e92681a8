/*
 * Drives HitComboPageView from the injected combo model. The count stream updates the label, the
 * visibility and the milestone effects. The remaining-duration stream fades the view out during
 * the last second. The presenter is registered with the page's lifecycle events between Awake and
 * OnDestroy.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class HitComboPresenter : BasePagePresenter
    {
        [SerializeField] private HitComboPageView pageView;
        [Inject] private IHitCombo hitCombo;
        [Inject] private IHitComboSettings hitComboSettings;

        public void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        public void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        public override IEnumerator Initialize()
        {
            pageView.Hide();
            hitCombo.Count
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(count =>
                {
                    pageView.SetCount(count);
                    // A count of zero or less hides the view. Any positive count shows it, which
                    // also resets alpha to 1 and replays the tweens.
                    if (count <= 0) pageView.Hide(); else pageView.Show();

                    if (hitComboSettings.IsMultipleOfSpecificCombo(count))
                        pageView.SpawnReachComboEffect(count);
                });
            hitCombo.RemainingDuration
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(t => 0 < t && t <= 1f)
                .Subscribe(alpha => { pageView.SetAlpha(alpha); });

            yield break;
        }
    }
}
