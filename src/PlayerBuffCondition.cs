/*
 * Stores active player buffs as bit flags and publishes each Add and Remove call as an event;
 * skating is simply the IceFloor flag being set.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーのバフを管理するクラス
    /// </summary>
    public class PlayerBuffCondition : IPlayerBuffConditionSetter, IPlayerBuffCondition, IPlayerSkatingCondition
    {
        //バフが追加された時に通知
        private readonly Subject<PlayerBuff> onAdded = new Subject<PlayerBuff>();
        //バフが解除された時に通知
        private readonly Subject<PlayerBuff> onRemoved = new Subject<PlayerBuff>();
        private PlayerBuff buffFlags; //全プレイヤーバフフラグ

        public IObservable<PlayerBuff> OnAdded => onAdded;
        public IObservable<PlayerBuff> OnRemoved => onRemoved;

        //氷床滑走中かの有無
        public bool IsOnSkating => HasFlag(PlayerBuff.IceFloor);

        public void Add(PlayerBuff buff)
        {
            // Notifies even when the bit is already set. The flag is one bit, not a count, so a
            // single Remove clears it however many Adds came before.
            buffFlags |= buff;
            onAdded.OnNext(buff);
        }

        public void Remove(PlayerBuff buff)
        {
            buffFlags &= ~buff;
            onRemoved.OnNext(buff);
        }

        public bool HasFlag(PlayerBuff buff)
        {
            // True if any bit overlaps, e.g. asking for A|B when only A is set gives true.
            return (buffFlags & buff) != 0;
        }
    }
}
