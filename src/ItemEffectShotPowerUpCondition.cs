/*
 * Shot power-up that lasts for a number of hits taken rather than for a time. The constructor
 * attaches two multipliers to the player, and OnStarted starts counting damage events and raises
 * the ShotPowerUp flag. OnFinished detaches both multipliers, clears the flag and ends the damage
 * subscription. RemainDamageCount starts at zero, so IsFinished reports true until
 * SetRemainDamageCount gives it a positive count.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// バルトワンド強化アイテム効果
    /// </summary>
    public class ItemEffectShotPowerUpCondition : ItemEffectCondition
    {
        private IPlayerBuffConditionSetter buffConditionSetter;
        private IPlayerParameters playerParameters;
        private FlexibleParameter.Multiplier powerMultiplier; //着弾時に増えるゲージの倍率
        private FlexibleParameter.Multiplier consumeMultiplier; //ゲージの減少量の倍率
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        public int RemainDamageCount { get; private set; }

        //ダメージを受けたかどうかを購読するイベント
        private IObservable<Unit> onDamaged;

        public ItemEffectShotPowerUpCondition(IPlayerBuffConditionSetter buffConditionSetter, IPlayerParameters playerParameters, IObservable<Unit> onDamaged,FieldItemShotPowerUp itemData)
        {
            this.buffConditionSetter = buffConditionSetter;
            this.playerParameters = playerParameters;

            //ダメージを受けたかどうかを購読するイベントを設定
            this.onDamaged = onDamaged;

            ID = itemData.ID;
            powerMultiplier = new FlexibleParameter.Multiplier(itemData.ShotGaugeMultiplier * playerParameters.ItemEffectMultiplier);
            playerParameters.BulletFreezeAmount.AddMultiplier(powerMultiplier);
            // The consume factor is divided, not multiplied, by the item effect strength, so a
            // stronger player lowers gauge drain further, e.g. 0.5 / 2 gives 0.25, while the
            // freeze factor grows as 1.5 × 2 = 3.
            consumeMultiplier = new FlexibleParameter.Multiplier(itemData.GaugeConsumeMultiplier / playerParameters.ItemEffectMultiplier);
            playerParameters.GaugeDecreaseRate.AddMultiplier(consumeMultiplier);
        }

        public void SetRemainDamageCount(int remainDamageCount)
        {
            RemainDamageCount = remainDamageCount;
        }

        public override void OnStarted()
        {
            // The subscription is made here rather than in the constructor, so damage taken before
            // OnStarted does not count.
            this.onDamaged
                .Subscribe(_ =>
                { 
                    // Each damage notification costs one count; the value is not clamped and can
                    // go below zero.
                    RemainDamageCount--; 
                })
                .AddTo(disposable);

            buffConditionSetter.Add(PlayerBuff.ShotPowerUp);
        }

        public override void OnFinished()
        {
            playerParameters.BulletFreezeAmount.RemoveMultiplier(powerMultiplier);
            playerParameters.GaugeDecreaseRate.RemoveMultiplier(consumeMultiplier);
            buffConditionSetter.Remove(PlayerBuff.ShotPowerUp);
            //ダメージを受けたかどうかの購読イベントを破棄
            this.disposable.Clear();
        }

        public override bool IsFinished()
        {
            return RemainDamageCount <= 0;
        }
    }
}
