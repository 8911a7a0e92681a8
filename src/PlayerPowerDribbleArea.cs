/*
 * Applies a knockback-only hit to enemies that touch the area around the ball during a power
 * dribble. When a dribble starts, the sphere trigger is moved to the held object's position and
 * given its radius, once, at that moment. Each trigger entry that happens while dribbling with the
 * power dribble ability sends a zero-damage shock wave whose explosion force comes from the drill
 * kick force settings. A hit sound plays only when the target reports a hit.
 */
using System;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerPowerDribbleArea : MonoBehaviour
    {
        [SerializeField, SoundGroup] private string hitSE = "";

        [SerializeField]
        private PlayerHolder holder = null;
        [SerializeField]
        private PlayerDribbleAction dribbleAction = null;
        [SerializeField]
        private TriggerEventObserver triggerEventObserver = null;
        [SerializeField]
        private SphereCollider browOffArea = null;

        [Inject]
        private IPlayerParameters parameters = null;

        [Inject]
        private IDamageOwner damageOwner = null;

        private void Start()
        {
            dribbleAction.OnDribbleStarted.TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    IHoldable holdable = this.holder.HoldObj;
                    // The area is placed once per dribble start; it does not follow the held
                    // object afterwards.
                    browOffArea.transform.position = holdable.FieldObject.transform.position;
                    browOffArea.radius = holdable.Radius;
                });

            // Both conditions are checked at the moment of each entry, so entries outside a
            // dribble, or without the ability, are dropped.
            triggerEventObserver.OnEnter
                .Where(_ => dribbleAction.IsOnDribble)
                .Where(_ => parameters.CanPowerDribble)
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    OnHitEnemy(other);
                });
        }

        private void OnHitEnemy(Collider other)
        {
            // Colliders without a damage receiver are ignored.
            if (!other.gameObject.TryGetComponent(out IDamageApplicable applicable))
            {
                return;
            }

            // 技のついでに効果範囲攻撃する
            float horizontalForce = parameters.HorizontalDrillKickForce;
            float verticalForce = parameters.VerticalDrillKickForce;
            Vector3 explosionCenter = browOffArea.transform.position;

            // The constructor takes the vertical force before the horizontal one, the reverse of
            // how they are read above.
            ExplosionForce explosionForce = new ExplosionForce(explosionCenter, verticalForce, horizontalForce);

            // The damage amount is 0, so the hit only pushes the target away from the area's
            // center.
            DrillKickShockWaveDamage damage = new DrillKickShockWaveDamage(0, explosionForce);
            damage.SetDamageOwner(damageOwner);

            DamageResult result = applicable.ApplyDamage(damage);

            if (result.IsHit)
            {
                MasterAudio.PlaySoundAndForget(hitSE);
            }
        }
    }
}
