/*
 * Read view of one snow ball's state: reactive Hp, size and radius, melting and resistance values,
 * movement state and flags, burst condition, damage owner, and hit and kick counters.
 */
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{

    public interface ISnowBallCondition
    {
        /// <summary>
        /// Only Hp is reactive; every other member is a plain value that callers read on demand.
        /// </summary>
        IReadOnlyReactiveProperty<float> Hp { get; }
        float Size { get; }
        bool IsInsoluble { get; }
        float PowerOfResistance { get; }
        float MeltingRate { get; }
        SnowBallMovementState MoveState { get; }
        int DamageHitCount { get; }
        float Radius { get; }
        bool IsOnFreeMove { get; }
        bool IsOnBrowOff { get; }
        bool IsOnPlayable { get; }
        bool IsBreakOnHit { get; }
        bool IsBroken { get; }
        SnowBallBurstCondition BurstCondition { get; }
        bool IsHitObstacle { get; }
        bool IsOnAccelerate { get; }
        IDamageOwner DamageOwner { get; }
        int AdditionalKickedCount { get; }
    }

}
