/*
 * Applies damage with a horizontal knockback to objects with IDamageApplicable that enter or stay
 * in this object's trigger colliders, and publishes OnHit when the damage result reports a hit.
 * Since OnTriggerStay also applies damage, contact is retried every physics step, and whether
 * repeated damage lands is left to the receiver's result. Subclasses can filter contacts by
 * overriding the trigger callbacks, or change the damage message through OnExecuteHitReaction.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyAttackTrigger : MonoBehaviour, ITriggerGroupBelonger<EnemyAttackTriggerGroup>
    {
        [SerializeField]
        private float damageAmount = 1f;

        [SerializeField]
        private DamageLayer damageLayer = DamageLayer.Player;

        [SerializeField]
        private EnemyAttackTriggerGroup triggerGroup;

        private readonly Subject<Unit> onHit = new Subject<Unit>();

        private Collider[] colliders;

        /// <summary>
        /// Fixed at 10 and not exposed in the Inspector.
        /// </summary>
        private float knockBackPower = 10f;

        public EnemyAttackTriggerGroup Group => triggerGroup;

        public IObservable<Unit> OnHit => onHit;

        protected DamageLayer DamageLayer => damageLayer;

        protected float DamageAmount => damageAmount;

        protected float KnockBackPower => knockBackPower;

        protected virtual void OnTriggerEnter(Collider other)
        {
            ExecuteHitReaction(other);
        }

        protected virtual void OnTriggerStay(Collider other)
        {
            ExecuteHitReaction(other);
        }

        private void ExecuteHitReaction(Collider other)
        {
            // Only the collider's own GameObject is searched, not its parents.
            if (!other.gameObject.TryGetComponent<IDamageApplicable>(out var damageable))
            {
                return;
            }

            var isHit = OnExecuteHitReaction(other, damageable);

            if (isHit.IsHit)
            {
                onHit.OnNext(Unit.Default);
            }
        }

        protected virtual DamageResult OnExecuteHitReaction(Collider other, IDamageApplicable damageApplicable)
        {
            var offsetDirection = other.transform.position - transform.position;
            // Dropping Y keeps knockback horizontal; e.g. offset (3, 2, 4) becomes (3, 0, 4),
            // normalizes to (0.6, 0, 0.8) and scales to (6, 0, 8). A target straight above gets
            // zero knockback.
            offsetDirection.y = 0;
            var knockBackDirection = offsetDirection.normalized * knockBackPower;

            var damageMessage = new EnemyDetectDamage(damageAmount, knockBackDirection, damageLayer);
            var damageResult = damageApplicable.ApplyDamage(damageMessage);

            return damageResult;
        }

        public void SetEnableTriggers(bool enabled)
        {
            // Colliders are cached in Awake, so before Awake this does nothing, and colliders
            // added later are not included.
            if (colliders == null)
            {
                return;
            }

            foreach (var collider in colliders)
            {
                collider.enabled = enabled;
            }
        }

        private void Awake()
        {
            // Caches only the colliders on this GameObject, not those on children.
            colliders = GetComponents<Collider>();
        }
    }
}
