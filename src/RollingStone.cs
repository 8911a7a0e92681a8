/*
 * The stone's body: it damages and knocks back any damageable object entering its trigger, exposes
 * its root and world radius to the gimmick that moves it, and plays a landing sound when its
 * per-frame motion turns from steeply downward to mostly level. The trigger object and solid
 * collider are switched from outside, so damage happens only while the trigger object is active.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;

namespace Gardador.SBW
{
    public class RollingStone : MonoBehaviour
    {
        [SerializeField] private KnockbackForce knockbackForce;
        [SerializeField] private Transform root;
        [SerializeField] private SphereCollider stoneCollider;
        [SerializeField] private TriggerEventObserver triggerEvent;
        [SerializeField] private int damageAmount = 1;
        [SerializeField, SoundGroup] private string hitGroundSE = "";

        public Transform Root => root;
        /// <summary>
        /// Only the x scale is used: lossyScale.x 2 and collider radius 0.5 give a radius of 1.
        /// </summary>
        public float Radius => root.lossyScale.x * stoneCollider.radius;

        private Vector3 prevPosition;
        private Vector3 prevVelocity;

        public void SetTriggerActive(bool value)
        {
            triggerEvent.gameObject.SetActive(value);
        }

        public void SetColliderEnable(bool value)
        {
            stoneCollider.enabled = value;
        }

        private void Start()
        {
            // The subscription ends with this object; the force points from the stone toward the
            // hit object, and the damage reaches every layer.
            triggerEvent.OnEnter
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    if (other.gameObject.TryGetComponent<IDamageApplicable>(out var applicable))
                    {
                        var force = knockbackForce.GetNockbackForce(transform.position, other.transform.position);
                        var damage = new AddForceDamage(damageAmount, force, DamageLayer.All);
                        damage.Duration = knockbackForce.Duration;
                        damage.SetDamageSource(DamageSource.Gimmick);
                        applicable.ApplyDamage(damage);
                    }
                });
        }

        private static readonly float DroppingDegreeThreshold = 45f;

        private void LateUpdate()
        {
            // prevVelocity is last frame's displacement, not divided by time. A zero vector
            // normalizes to zero, giving acos(0) = 90°, so a still frame counts as level, and a
            // stone that was dropping and then halts also plays the sound.
            var prevVelocityAngle = Mathf.Acos(Vector3.Dot(prevVelocity.normalized, Vector3.down)) * Mathf.Rad2Deg;

            if (prevVelocityAngle < DroppingDegreeThreshold)
            {
                // 移動
                var diff = transform.position - prevPosition;
                var degree = Mathf.Acos(Vector3.Dot(diff.normalized, Vector3.down)) * Mathf.Rad2Deg;
                if (DroppingDegreeThreshold < degree)
                {
                    MasterAudio.PlaySoundAndForget(hitGroundSE);
                }
            }
            prevVelocity = transform.position - prevPosition;
            prevPosition = transform.position;
        }
    }
}
