/*
 * Time-limited move speed boost. The constructor already attaches a speed multiplier to the
 * player, OnStarted only raises the MoveSpeedUp buff flag, and OnFinished detaches the multiplier
 * and clears the flag. Remaining time starts at zero, so IsFinished reports true until
 * AddRemainingTime is called.
 */
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 足の速さ上昇アイテム効果のクラス
    /// </summary>
    public class ItemEffectMoveSpeedUpCondition : ItemEffectCondition
    {
        //効果時間[秒]
        public IReadOnlyReactiveProperty<float> RemainingTime => remainingTime;
        /// <summary>
        /// Set to the remaining time right after each addition, e.g. 2 s left plus 5 s gives 7, so
        /// it holds the latest total rather than the first grant.
        /// </summary>
        public float EffectDuration { get; private set; }     
        private ReactiveProperty<float> remainingTime = new ReactiveProperty<float>();

        private IPlayerBuffConditionSetter buffConditionSetter;
        private IPlayerParameters playerParameters;
        private FlexibleParameter.Multiplier moveSpeedMultiplier; //倍率

        public ItemEffectMoveSpeedUpCondition(IPlayerBuffConditionSetter buffConditionSetter, IPlayerParameters playerParameters, FieldItemMoveSpeedUp itemData)
        {
            this.buffConditionSetter = buffConditionSetter;
            this.playerParameters = playerParameters;

            ID = itemData.ID;
            // The item's factor is scaled by the player's item effect strength, e.g. 1.5 × 1.2
            // gives a 1.8 multiplier.
            moveSpeedMultiplier = new FlexibleParameter.Multiplier(itemData.MoveSpeedMultiplier * playerParameters.ItemEffectMultiplier);

            playerParameters.MoveSpeed.AddMultiplier(moveSpeedMultiplier);
        }

        public void AddRemainingTime(float additionalTime)
        {
            remainingTime.Value += additionalTime;
            EffectDuration = remainingTime.Value;
        }

        public override void OnStarted()
        {
            buffConditionSetter.Add(PlayerBuff.MoveSpeedUp);
        }

        public override void OnFinished()
        {
            playerParameters.MoveSpeed.RemoveMultiplier(moveSpeedMultiplier);
            buffConditionSetter.Remove(PlayerBuff.MoveSpeedUp);
        }

        public override void Update(float deltaTime)
        {
            // Not clamped, so the value can drop below zero on the last frame.
            remainingTime.Value -= deltaTime;
        }

        public override bool IsFinished()
        {
            return remainingTime.Value <= 0;
        }
    }
}
