/*
 * Turns a ball's break into an area burst. It breaks the ball, then damages each damageable object
 * on the enemy, obstacle and ball-only layers inside a sphere scaled by the ball's burst
 * multiplier. Qualifying hits add combo, and a scaled effect and a sound are played.
 */
using DarkTonic.MasterAudio;
using Gardador.SBW;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public readonly struct SnowBallBurstCondition
    {
        public bool IsBurstOnBreak { get; }

        public float BurstRadiusMultiplier { get; }

        public SnowBallBurstCondition(bool isBurstOnBreak, float burstRangeMultiplier)
        {
            IsBurstOnBreak = isBurstOnBreak;
            BurstRadiusMultiplier = burstRangeMultiplier;
        }
    }

    public class SnowBallExploder : MonoBehaviour
    {
        [SerializeField] private SnowBallBreak snowBallBreak;
        [SerializeField] private SphereCollider explosionArea;
        [SerializeField] private GameObject explosionEffectPrefab;
        [SerializeField] private SnowBallConditionContainer conditionContainer;
        [SerializeField, SoundGroup] private string burstSE = "";

        [Inject] private ISnowBallParameters parameters;
        [Inject] private IHitComboUpdater comboUpdater;

        private SnowBallCondition Condition => conditionContainer.Condition;
        public float ExplosionRadius { get; private set; }

        private Collider[] targets = new Collider[128];
        private LayerMask layerMask;

        private void Awake()
        {
            // The collider's starting radius is cached as the base, because ApplyExplosionDamage
            // overwrites the collider radius; without it, multipliers would compound across
            // bursts.
            ExplosionRadius = explosionArea.radius;

            layerMask  =  1 << LayerMask.NameToLayer("Enemy");
            layerMask |=  1 << LayerMask.NameToLayer("Obstacle");
            layerMask |=  1 << LayerMask.NameToLayer("IgnorePenetrationBallOnly");
        }

        public void BurstExplosion(int damageAmount)
        {
            var magnification = Condition.BurstCondition.BurstRadiusMultiplier;
            // Example: a base radius of 2 and a multiplier of 1.5 give a burst radius of 3.
            var explodeRadius = ExplosionRadius * magnification;

            // Unity's Destroy takes effect at the end of the frame, so the collider and condition
            // are still usable for the damage pass after Break.
            snowBallBreak.Break(damageAmount);
            ApplyExplosionDamage(explodeRadius, damageAmount);

            var effect = Instantiate(explosionEffectPrefab, transform.position, explosionEffectPrefab.transform.rotation);
            effect.transform.localScale *= magnification;
            MasterAudio.PlaySoundAndForget(burstSE);
        }

        private void ApplyExplosionDamage(float radius, int damageAmount)
        {
            explosionArea.radius = radius;

            // Trigger colliders are included in the query, and results go into the reusable
            // 128-slot buffer.
            var damageObjects = explosionArea.GetAreaComponentsNonAlloc<IDamageApplicable>(in targets, layerMask, QueryTriggerInteraction.Collide);

            // 球が空中にいても絶対上に飛ぶように
            var originPos    = explosionArea.transform.position;
            var force = parameters.HorizontalForceOnUpperKickExplosion;
            var upwardDir = parameters.VerticalForceOnUpperKickExplosion;

            var hitForce = new ExplosionForce(originPos, upwardDir, force);
                
            var explodeDamage = new BallExplosionDamage(damageAmount, hitForce);
            explodeDamage.SetDamageOwner(Condition.DamageOwner);

            foreach (var damageObj in damageObjects)
            {
                var result = damageObj.ApplyDamage(explodeDamage);

                if (!result.IsHit)
                    continue;

                // Each target that takes the hit and is marked for combo adds one combo, but only
                // for player-owned balls.
                if (!Condition.IsComboAchieved())
                    continue;

                if (!damageObj.gameObject.TryGetComponent<SnowBallDetectTarget>(out var detect))
                    continue;

                if (!detect.IsAddComboOnHit)
                    continue;

                comboUpdater.AddCombo();
            }
        }
    }
}
