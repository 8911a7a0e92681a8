/*
 * Carries score events for a stage and applies them to players' scores. StageScoreEvent is a
 * relay: NotifyGetScoreItem pushes each item pickup to every OnGetScoreItem subscriber. After
 * Initialize, StageScoreUpdater resets scores when an area starts during a continue. It adds a
 * computed score for each defeated enemy and each item's own score, and shows a pop-up at the
 * event position in both cases. Events without an owner are dropped, and Dispose ends all three
 * subscriptions.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Immutable payload of one item pickup: who scores, how much, and where the pop-up appears.
    /// </summary>
    public readonly struct GetScoreItemContents
    {
        public IPlayerID OwnerID { get; }
        public int Score { get; }
        public Vector3 Position { get; }

        public GetScoreItemContents(IPlayerID ownerID, int score, Vector3 position)
        {
            OwnerID = ownerID;
            Score = score;
            Position = position;
        }
    }

    public class StageScoreEvent : IScoreItemGetEventTrigger, IStageScoreEvent
    {
        public IObservable<GetScoreItemContents> OnGetScoreItem => onGetScoreItem;

        private readonly Subject<GetScoreItemContents> onGetScoreItem = new Subject<GetScoreItemContents>();

        public void NotifyGetScoreItem(GetScoreItemContents contents)
        {
            onGetScoreItem.OnNext(contents);
        }
    }

    public class StageScoreUpdater : IInitializable, System.IDisposable
    {
        [Inject]
        private IStageScoreEvent stageScoreEvent;
        [Inject]
        private IStageScoreSettings scoreSettings;
        [Inject]
        private IStageScoreSetter scoreSetter;
        [Inject]
        private IHitCombo hitCombo;
        [Inject]
        private IDefeatEnemyEvent defeatEnemyEvent;
        [Inject]
        private IAreaSequenceEvent areaSequenceEvent;
        [Inject]
        private IStageContinueEvent stageContinueEvent;
        [Inject]
        private IFieldScorePopUpper scorePopUpper;

        /// <summary>
        /// Holds every subscription made in Initialize so that Dispose can end them together.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public void Initialize()
        {
            // エリア開始
            areaSequenceEvent.OnAreaStarted
                .Where(_ => stageContinueEvent.IsContinue)
                .Subscribe(_ =>
                {
                    scoreSetter.Reset();
                })
                .AddTo(disposables);

            // 敵討伐
            defeatEnemyEvent.OnTriggered
                .Where(args => args.OwnerID != null)
                .Subscribe(args =>
                {
                    // The combo count is read when the event arrives, so the score reflects the
                    // combo at that moment.
                    int addScore = scoreSettings.CalculateDefeatEnemyScore(args.EnemyID, args.Damage, hitCombo.Count.Value);
                    scoreSetter.AddScore(args.OwnerID.ID, addScore);
                    scorePopUpper.PopUp(args.Position, addScore, args.OwnerID.ID);
                })
                .AddTo(disposables);

            // アイテム取得UI表示
            stageScoreEvent.OnGetScoreItem
                .Where(args => args.OwnerID != null)
                .Subscribe(args =>
                {
                    scoreSetter.AddScore(args.OwnerID.ID, args.Score);
                    scorePopUpper.PopUp(args.Position, args.Score, args.OwnerID.ID);
                })
                .AddTo(disposables);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
