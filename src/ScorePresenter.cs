/*
 * Mirrors the stage's counting-up total score into the score text, updating only when the value
 * changes, until this object is destroyed. Awake and OnDestroy register and unregister this
 * presenter for the page's lifecycle events.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// スコア機能：MVPパターンのPresenter
    /// </summary>
    public class ScorePresenter : BasePagePresenter
    {
        [SerializeField] private ScorePageView pageView;
        [Inject] private IStageScore stageScore;
        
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
            stageScore.CountUpTotalScore
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    pageView.SetText(value);
                });

            yield break;
        }
    }
}
