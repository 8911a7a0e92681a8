/*
 * Lets the player skip a demo movie by holding the "Start" action. A press shows a filling gauge
 * and a release hides it. Holding for the view's configured time stops the movie. Initialize wires
 * three subscriptions on the same action, and each ends when this object is destroyed.
 */
using System;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class SkipGaugePresenter : BasePagePresenter
    {
        [SerializeField] private SkipGaugeView pageView;
        [Inject] private ISkipModelSetter model;
        [Inject] private IDemoMovie demoMovie;

        public void Awake()
        {
            // Registers this presenter with the page view so it receives the page's lifecycle
            // callbacks; OnDestroy unregisters it.
            pageView.AddLifecycleEvent(this);
        }

        public void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        public override IEnumerator Initialize()
        {
            var action = model.PlayerInput.currentActionMap["Start"];
            var skipButtonPressTimeSecond = pageView.SkipButtonPressTimeSecond;
            pageView.Setup(skipButtonPressTimeSecond);

            // Each press starts a timer of the hold time. A cancel ends the sequence before the
            // timer fires, and RepeatUntilDestroy resubscribes for the next press. With 1 s,
            // releasing at 0.6 s stops nothing.
            action.PerformedAsObservable()
                .SelectMany(_ => Observable.Timer(TimeSpan.FromSeconds(skipButtonPressTimeSecond)))
                .TakeUntil(action.CanceledAsObservable())
                .RepeatUntilDestroy(gameObject)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    demoMovie.Stop();
                    // Rebuilds the gauge tween and sets the gauge alpha back to 0 after a skip.
                    pageView.Setup(skipButtonPressTimeSecond);
                });
            action.PerformedAsObservable().TakeUntilDestroy(this).Subscribe(_ => { pageView.ShowGauge(); });
            action.CanceledAsObservable().TakeUntilDestroy(this).Subscribe(_ => { pageView.HideGauge(); });

            yield break;
        }
    }
}
