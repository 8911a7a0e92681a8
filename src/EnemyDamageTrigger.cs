/*
 * Turns each damage received by the sibling DamageReciever into an enemy damage message. Ignored
 * damage is marked as not hit. Otherwise the amount is chosen by damage type and scaled by the
 * group multiplier, a hit position is computed, and the message goes to the injected applier,
 * whose result is written back. On revive the colliders return to their enabled state from Awake.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [RequireComponent(typeof(DamageReciever))]
    public class EnemyDamageTrigger : MonoBehaviour, ITriggerGroupBelonger<EnemyDamageTriggerGroup>,
        IGroupBelonger<EnemyDamageTriggerGroup>
    {
        [SerializeField] private EnemyDamageTriggerGroup group;
        [SerializeField] private float snowBallDamage = 1f;
        [SerializeField] private float needleFloorDamage = 1f;
        [SerializeField] private float iceBulletDamage;
        [SerializeField] private float drillKickDamage;
        [SerializeField] private bool ignoreNeedleFloorDamage;
        [SerializeField] private bool ignoreEnemySnowBallDamage;
        [SerializeField] private bool ignoreEnemyIceBallDamage;
        [SerializeField] private bool ignoreGimmickDamage;

        /// <summary>
        /// A single message object is refreshed and reused for every hit on this trigger.
        /// </summary>
        private readonly EnemyDamageMassage damageMassage = new();
        [Inject] private IEnemyDamageApplier damageApplier;
        [Inject] private IEnemyDeadState enemyDead;

        public EnemyDamageTriggerGroup Group => group;

        private Collider[] colliders;
        private bool startEnabledCollider;
        /// <summary>
        /// Uses only the first collider on this object.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) => colliders[0].ClosestPoint(position);

        public bool IgnoreEnemyIceBallDamage => ignoreEnemyIceBallDamage;


        public void SetEnableTriggers(bool enabled)
        {
            if (colliders == null)
            {
                return;
            }

            foreach (var collider in colliders)
            {
                collider.enabled = enabled;
            }
        }

        /// <summary>
        /// Example: a snowball hit with snowBallDamage 1 in a group whose DamageMultiply is 2
        /// produces an amount of 2.
        /// </summary>
        public void RefreshDamageMessage(EnemyDamageMassage damageMassage, Damage damage)
        {
            var damageAmount = GetDamageAmount(damage) * Group.DamageMultiply;
            var position = GetHitPosition(damage);
            damageMassage.Refresh(damage, position, damageAmount);
        }

        private void Awake()
        {
            colliders = GetComponents<Collider>();
            // Remembered from the first collider and restored to all colliders when the enemy
            // revives.
            startEnabledCollider = colliders[0].enabled;
        }

        private void Start()
        {
            var reciever = GetComponent<DamageReciever>();
            reciever.OnRecieved.TakeUntilDestroy(this).Subscribe(receivedDamage =>
            {
                if (IsIgnoreDamage(receivedDamage.Damage))
                {
                    receivedDamage.Result.IsHit = false;
                    return;
                }

                RefreshDamageMessage(damageMassage, receivedDamage.Damage);
                damageApplier.ApplyDamage(damageMassage, out var isHit);
                receivedDamage.Result.IsHit = isHit;
            });

            enemyDead.OnRevive().TakeUntilDestroy(this).Subscribe(_ => { SetEnableTriggers(startEnabledCollider); });
        }

        /// <summary>
        /// Needle floor, gimmick-source and enemy-owned ball damage are ignored only when their
        /// flags are set. A ball with no condition or no damage owner is not ignored.
        /// </summary>
        private bool IsIgnoreDamage(Damage damage)
        {
            if (damage is DamageFloorDamage && ignoreNeedleFloorDamage)
            {
                return true;
            }

            if (ignoreGimmickDamage && damage.Source == DamageSource.Gimmick)
            {
                return true;
            }

            if (damage is BallDetectDamage ballDamage && ignoreEnemySnowBallDamage)
            {
                var condition = ballDamage.Ball.Condition;
                if (condition is null)
                {
                    return false;
                }

                if (condition.DamageOwner == null)
                {
                    return false;
                }
                if (condition.DamageOwner.Owner == DamageOwner.Enemy)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shock waves and ice bullets use the collider point closest to their centre or position;
        /// any other damage uses this trigger's position.
        /// </summary>
        private Vector3 GetHitPosition(Damage damage)
        {
            if (damage is DrillKickShockWaveDamage shockWave)
            {
                return ClosestPoint(shockWave.Force.Center);
            }

            if (damage is IceBulletDamage iceBulletDamage)
            {
                return ClosestPoint(iceBulletDamage.Position);
            }

            return transform.position;
        }

        /// <summary>
        /// The type checks come first, so drill kicks, ice bullets and floor hits use their own
        /// fields whatever their Amount. Any other damage with a positive Amount uses
        /// snowBallDamage, not its Amount. Example: a ball hit with Amount 3 still yields 1 by
        /// default, before the group multiplier.
        /// </summary>
        private float GetDamageAmount(Damage damage)
        {
            if (damage is DrillKickShockWaveDamage)
            {
                return drillKickDamage;
            }

            if (damage is IceBulletDamage)
            {
                return iceBulletDamage;
            }

            if (damage is DamageFloorDamage)
            {
                return needleFloorDamage;
            }

            if (damage.Amount > 0)
            {
                return snowBallDamage;
            }

            return 0f;
        }
    }
}
