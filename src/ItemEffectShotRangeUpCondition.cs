/*
 * Shot range boost measured in hits taken. The constructor attaches a range multiplier, OnStarted
 * subscribes to damage events and raises the ShotRangeUp flag, and OnFinished detaches the
 * multiplier, clears the flag and disposes the subscription.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// バルトワンド射程上昇アイテム効果
    /// </summary>
    public class ItemEffectShotRangeUpCondition : ItemEffectCondition
    {
        private IPlayerBuffConditionSetter buffConditionSetter;
        private IPlayerParameters playerParameters;
        private FlexibleParameter.Multiplier rangeMultiplier; //射程倍率
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        //ダメージを受けたかどうかを購読するイベント
        private IObservable<Unit> onDamaged;

        //アイテムの残り回数
        public int RemainDamageCount { get; private set; }

        public ItemEffectShotRangeUpCondition(IPlayerBuffConditionSetter buffConditionSetter, IPlayerParameters playerParameters, IObservable<Unit> onDamaged, FieldItemShotRangeUp itemData)
        {
            this.buffConditionSetter = buffConditionSetter;
            this.playerParameters = playerParameters;

            //ダメージを受けたかどうかを購読するイベントを設定
            this.onDamaged = onDamaged;

            ID = itemData.ID;
            // Scaled by item effect strength, e.g. an item factor of 1.3 with strength 2 gives
            // 2.6.
            rangeMultiplier = new FlexibleParameter.Multiplier(itemData.ShotRangeMultiplier * playerParameters.ItemEffectMultiplier);
            playerParameters.BulletFlyingDistanceMultiplier.AddMultiplier(rangeMultiplier);
        }

        /// <summary>
        /// Needs a positive count before the effect is checked, because the count starts at zero
        /// and IsFinished treats zero or less as finished.
        /// </summary>
        public void SetRemainDamageCount(int remainDamageCount)
        {
            RemainDamageCount = remainDamageCount;
        }

        public override void OnStarted()
        {
            this.onDamaged
                .Subscribe(_ =>
                {
                    // One count per damage event; not clamped, so several events can push it below
                    // zero.
                    RemainDamageCount--;
                })
                .AddTo(disposable);
            buffConditionSetter.Add(PlayerBuff.ShotRangeUp);
        }

        public override void OnFinished()
        {
            playerParameters.BulletFlyingDistanceMultiplier.RemoveMultiplier(rangeMultiplier);
            buffConditionSetter.Remove(PlayerBuff.ShotRangeUp);
            //ダメージを受けたかどうかの購読イベントを破棄
            this.disposable.Clear();
        }

        public override bool IsFinished()
        {
            return RemainDamageCount <= 0;
        }
    }
}
