/*
 * Connects the boss gauge model to its page view. Awake registers this presenter for the page's
 * lifecycle events, and Initialize makes the view transparent without animation, then forwards
 * name keys, HP pairs and show flags to the view until this object is destroyed.
 */
using System.Collections;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class BossLifeGaugePresenter : BasePagePresenter
    {
        [SerializeField] private BossLifeGaugePageView pageView;
        [Inject] private IBossLifeGaugeModel model;

        public override IEnumerator Initialize()
        {
            pageView.SetAlpha(0, false);

            model.OnBossNameKey()
                 .TakeUntilDestroy(this)
                 .Subscribe(bossNameEntry =>
                 {
                     pageView.SetEntry(bossNameEntry);
                 });

            model.OnChangeHp()
                 .TakeUntilDestroy(this)
                 .Subscribe(value =>
                 {
                     pageView.SetGauge(value.Value, value.Max);
                 });

            // true fades the panel to full alpha, and false fades it to zero.
            model.OnShowGauge()
                 .TakeUntilDestroy(this)
                 .Subscribe(show => pageView.SetAlpha(show ? 1 : 0));

            yield break;
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this, 0);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
