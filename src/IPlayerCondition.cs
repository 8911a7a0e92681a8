/*
 * Per-player state keyed by the ID inherited from IPlayerID: reactive HP with its maximum,
 * invincibility, death flag and stream, and leader status. The setter side assigns the ID and
 * leader flag and exposes the IntHealth.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IPlayerCondition: IPlayerID
    {
        IReadOnlyReactiveProperty<int> Hp { get; }
        
        int MaxHp { get; }
        
        /// <summary>現在のHPが最大であるかどうか</summary>
        bool IsHpFull { get; }
        
        bool IsInvincible { get; }

        bool IsDead { get; }

        IObservable<Unit> OnDead { get; }
        
        bool IsLeader { get; }
    }

    public interface IPlayerConditionSetter : IPlayerCondition
    {
        void SetID(int id);
        
        IntHealth Health { get; }

        void SetIsLeader(bool value);

        /// <summary>
        /// Two overloads: the bool switches invincibility directly, while the float form takes a
        /// duration.
        /// </summary>
        void SetInvincible(bool value);

        void SetInvincible(float duration);

        /// <summary>体力, 無敵状態をリセット</summary>
        void ResetHealth();

        /// <summary>現在の無敵状態をリセットし有効期間を0にし無敵状態でなくする</summary>
        void ResetInvincible();
    }
}
