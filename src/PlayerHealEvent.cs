/*
 * Applies HP healing and broadcasts the outcome. Notify adds the requested amount to the player's
 * health, reading Hp before and after, and publishes a result holding both values so listeners can
 * tell whether any HP was actually gained.
 */
using System;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// HP回復イベント
    /// </summary>
    public readonly struct HealEvent
    {
       /// <summary>
       /// 回復量
       /// </summary>
       public int Amount { get; }

        /// <param name="amount">回復量</param>
        public HealEvent(int amount)
        {
            Amount = amount;
        }
    }

    /// <summary>
    /// HP回復イベントの結果
    /// </summary>
    public readonly struct HealEventResult
    {
        public HealEvent Event { get; }
        /// <summary>
        /// 回復前のHP
        /// </summary>
        public int PrevHp { get; }
        /// <summary>
        /// 回復後のHP
        /// </summary>
        public int CurrentHp { get; }

        /// <summary>
        /// 回復量が1以上あるかどうか
        /// </summary>
        public bool IsHpHealed => PrevHp < CurrentHp;

        /// <param name="healEvent">発行したイベント</param>
        /// <param name="prev">回復前のHP</param>
        /// <param name="current">回復後のHP</param>
        public HealEventResult(HealEvent healEvent, int prev, int current)
        {
            Event = healEvent;
            PrevHp = prev;
            CurrentHp = current;
        }
    }

    public class PlayerHealEvent : IPlayerHealEventTrigger, IPlayerHealEvent
    {
        [Inject]
        private IPlayer player;

        private readonly Subject<HealEventResult> onTriggered = new Subject<HealEventResult>();

        public IObservable<HealEventResult> OnTriggered => onTriggered;

        /// <summary>
        /// HP回復イベントを通知する
        /// </summary>
        /// <param name="healEvent"></param>
        public void Notify(HealEvent healEvent)
        {
            var condition = player.Condition;

            // Hp is read around Add instead of trusting the requested amount, so the result
            // reflects what Health applied, e.g. Hp 4 with amount 3 gives PrevHp 4 and CurrentHp 7
            // only if Add applied all of it.
            var prevHp = condition.Health.Hp.Value;
            condition.Health.Add(healEvent.Amount);
            var currentHp = condition.Health.Hp.Value;

            var eventResult = new HealEventResult(healEvent, prevHp, currentHp);

            // Published after Health is updated, so subscribers see the new Hp, and published even
            // when Hp did not change.
            onTriggered.OnNext(eventResult);
        }
    }
}
