/*
 * Holds the changing state of one snowball, shared through its container. The movement, hit,
 * freeze, hold and break components write it through the setters and read the derived flags. The
 * extension decides whether a ball's hits count toward the combo.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class SnowBallCondition : ISnowBallCondition
    {
        public float Size { get; private set; }
        public float PowerOfResistance { get; private set; }
        public SnowBallMovementState MoveState { get; private set;}
        /// <summary>
        /// The default of 1 makes the freezer melt one full HpMax of health per second.
        /// </summary>
        public float MeltingRate { get; private set; } = 1f;
        public FloatHealth Health { get; private set; } = new FloatHealth();
        public int DamageHitCount { get; private set; }
        public bool IsBreakOnHit { get; private set; }
        public bool IsBroken { get; private set; }
        public bool IsHitObstacle { get; private set; }
        /// <summary>
        /// Default: no burst, radius multiplier 1.
        /// </summary>
        public SnowBallBurstCondition BurstCondition { get; private set; } = new SnowBallBurstCondition(false, 1);
        public bool IsOnAccelerate { get; private set; }

        public IDamageOwner DamageOwner { get; private set; }

        public float Radius => Size / 2;
        public bool IsOnFreeMove => MoveState ==  SnowBallMovementState.FreeMove;
        public bool IsOnBrowOff => MoveState == SnowBallMovementState.ForwardBrowOff || MoveState == SnowBallMovementState.UpperBrowOff;
        public bool IsOnPlayable => MoveState == SnowBallMovementState.Playable;
        
        /// <summary>
        /// A ball is kept from melting only while hit stop is active.
        /// </summary>
        public bool IsInsoluble => isOnHitStop;
        public IReadOnlyReactiveProperty<float> Hp => Health.Hp;

        public static readonly float HpMax = 1.0f;
        /// <summary>
        /// The first kick is not a bonus: three kicks give 2, and zero or one kick give 0.
        /// </summary>
        public int AdditionalKickedCount => Mathf.Max(0, kickedCount - 1);
        private static readonly int KickedCountMax = 1000;
        
        private bool       isOnHitStop;
        private int kickedCount;

        public void SetSize(float value) => Size = value;
        public void SetPowerOfResistance(float value) => PowerOfResistance = value;
        public void SetMeltingRate(float value) => MeltingRate = value;
        public void SetIsOnHitStop(bool value) => isOnHitStop = value;
        public void SetIsBreakOnHit(bool value) => IsBreakOnHit = value;
        public void SetIsBroken(bool value) => IsBroken = value;
        public void SetMoveState(SnowBallMovementState value) => MoveState = value;
        public void SetIsHitObstacle(bool value) => IsHitObstacle = value;
        public void IncrementDamageHitCount() => DamageHitCount++;
        public void SetDamageOwner(IDamageOwner damageOwner)
        {
            DamageOwner = damageOwner;
        }

        public void SetBurstCondition(SnowBallBurstCondition condition)
        {
            BurstCondition = condition;
        }

        public void SetIsOnAccelerate(bool value) => IsOnAccelerate = value;

        public void AddKickedCount()
        {
            // Clamped so the count stops at 1000 instead of growing without limit.
            kickedCount = Mathf.Min(kickedCount + 1, KickedCountMax);
        }
    }

    public static class SnowBallConditionExtension
    {
        /// <summary>
        /// True only when a damage owner is set and its owner is the player; a null owner never
        /// earns combo.
        /// </summary>
        public static bool IsComboAchieved(this ISnowBallCondition condition)
        {
            if (condition.DamageOwner == null)
                return false;

            if (condition.DamageOwner.Owner != DamageOwner.Player)
                return false;

            return true;
        }
    }
}
