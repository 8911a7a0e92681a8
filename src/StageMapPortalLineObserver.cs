/*
 * Keeps one map line between two portals in step with the state of those portals. The constructor
 * stores the line and both conditions, then subscribes. Changes in each portal's open state
 * recolour its end point and frame it. The passed flag picks the line colour. The running state of
 * either portal switches the whole line into an animated StayPlayer look and back again. Dispose
 * ends every subscription. IsMatch lets callers find the line for a pair of addresses in either
 * order.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public class StageMapPortalLineObserver : IDisposable
    {
        private IStageMapPortalLine line;

        private IPortalCondition fromPortalCondition;

        private IPortalCondition toPortalCondition;

        private readonly ReactiveProperty<bool> isPassed = new(false);

        private readonly CompositeDisposable disposables = new();

        public StageMapPortalLineObserver(
            IStageMapPortalLine line,
            IPortalCondition fromPortalCondition,
            IPortalCondition toPortalCondition
        )
        {
            this.line = line;
            this.fromPortalCondition = fromPortalCondition;
            this.toPortalCondition = toPortalCondition;

            this.SetUp();
        }

        /// <summary>
        /// Ignores direction: (A, B) and (B, A) both match a line drawn from A to B.
        /// </summary>
        public bool IsMatch(
            PortalAddress address1,
            PortalAddress address2
        )
        {
            var fromAddress = this.line.FromPortalAddress;
            var toAddress = this.line.ToPortalAddress;

            var a = address1 == fromAddress && address2 == toAddress;
            var b = address1 == toAddress && address2 == fromAddress;

            return a || b;
        }

        /// <summary>
        /// Nothing in this class sets the flag back to false, so once passed, the line stays
        /// passed.
        /// </summary>
        public void MarkAsPassed()
        {
            this.isPassed.Value = true;
        }

        public void Dispose() => this.disposables.Dispose();

        private void SetUp()
        {
            // Clearing disposes any earlier subscriptions, so running SetUp again would not leave
            // duplicate handlers. In the constructor the collection is still empty.
            this.disposables.Clear();

            // fromPortal 開放状態の通知
            this.ObserveEveryValueChanged(_ => this.fromPortalCondition.IsOpened)
                .Subscribe(isOpened =>
                {
                    var color = isOpened ? StageMapPortalColorType.Unlocked : StageMapPortalColorType.Locked;
                    this.line.SetFromPointColor(color);
                    this.line.SetEnableFromPointFrame(isOpened);
                    if (isOpened)
                    {
                        this.line.PlayFromPointAnimation();
                    }
                }).AddTo(this.disposables);

            // toPortal 開放状態の通知
            this.ObserveEveryValueChanged(_ => this.toPortalCondition.IsOpened)
                .Subscribe(isOpened =>
                {
                    var color = isOpened ? StageMapPortalColorType.Unlocked : StageMapPortalColorType.Locked;
                    this.line.SetToPointColor(color);
                    this.line.SetEnableToPointFrame(isOpened);
                    if (isOpened)
                    {
                        this.line.PlayToPointAnimation();
                    }
                }).AddTo(this.disposables);

            // line カラー通知
            this.isPassed
                .DistinctUntilChanged()
                .Subscribe(value =>
                {
                    var color = value ? StageMapLineColorType.Passed : StageMapLineColorType.Default;
                    this.line.SetLineColor(color);
                }).AddTo(this.disposables);

            // line アニメーション開始
            this.fromPortalCondition.IsRunning
                .Where(value => value)
                .Subscribe(_ => this.StartLineAnimation(false))
                .AddTo(this.disposables);

            // line アニメーション終了
            this.fromPortalCondition.IsRunning
                .Where(value => !value)
                .Subscribe(_ => this.StopLineAnimation())
                .AddTo(this.disposables);

            // line アニメーション開始（toPortal）
            this.toPortalCondition.IsRunning
                .Where(value => value)
                .Subscribe(_ => this.StartLineAnimation(true))
                .AddTo(this.disposables);

            // line アニメーション終了（toPortal）
            this.toPortalCondition.IsRunning
                .Where(value => !value)
                .Subscribe(_ => this.StopLineAnimation())
                .AddTo(this.disposables);
        }

        /// <summary>
        /// The flag only picks the direction of play: running from the from-portal plays forward,
        /// and running from the to-portal plays flipped. Both points and the line take the
        /// StayPlayer colour.
        /// </summary>
        private void StartLineAnimation(bool isFlipDirection)
        {
            this.line.PlayAnimation(isFlipDirection);
            this.line.SetFromPointColor(StageMapPortalColorType.StayPlayer);
            this.line.SetToPointColor(StageMapPortalColorType.StayPlayer);
            this.line.SetLineColor(StageMapLineColorType.StayPlayer);
        }

        /// <summary>
        /// Colours are rebuilt from the current open and passed state, so they match what the
        /// subscriptions would set. A stop from either portal ends the animation, even if the other
        /// portal is still running.
        /// </summary>
        private void StopLineAnimation()
        {
            this.line.StopAnimation();

            var fromColor = this.fromPortalCondition.IsOpened ? StageMapPortalColorType.Unlocked : StageMapPortalColorType.Locked;
            var toColor = this.toPortalCondition.IsOpened ? StageMapPortalColorType.Unlocked : StageMapPortalColorType.Locked;
            var lineColor = this.isPassed.Value ? StageMapLineColorType.Passed : StageMapLineColorType.Default;

            this.line.SetFromPointColor(fromColor);
            this.line.SetToPointColor(toColor);
            this.line.SetLineColor(lineColor);
        }
    }
}
