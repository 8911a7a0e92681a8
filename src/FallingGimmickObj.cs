/*
 * Object that hangs in place until a snowball hits it or StartFall is called, then drops under
 * physics and breaks on the ground. It stays kinematic with the idle clip until falling starts,
 * which raises OnStartFalling. Any trigger contact with an IDamageApplicable gets explosion-force
 * damage. A Ground-layer contact spawns impact and break effects, plays a sound, raises OnBroken
 * and destroys the object. StartShake only plays the warning clip and sound.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using Animancer;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 落下ギミックのオブジェクト
    /// </summary>
    public class FallingGimmickObj : MonoBehaviour
    {
        [SerializeField] private AnimancerComponent animancer;

        /// <summary>
        /// 落下待機中アニメーション
        /// </summary>
        [SerializeField] private AnimationClip idleClip;

        /// <summary>
        /// 落下直前に揺れるアニメーション
        /// </summary>
        [SerializeField] private AnimationClip shakeClip;

        [SerializeField] private Rigidbody body;
        [SerializeField] private GameObject breakEffectPrefab;
        [SerializeField] private GameObject groundHitImpactPrefab;
        [SerializeField] private float detectHorizontalForce = 5f;
        [SerializeField] private float detectVerticalForce = 1f;
        [SerializeField] private int damageAmount = 1;

        [SerializeField, SoundGroup] private string shakeSE = "";
        [SerializeField, SoundGroup] private string breakSE = "";

        /// <summary>
        /// Falling is defined by the body being non-kinematic, which Start switches off and
        /// StartFall switches on.
        /// </summary>
        private bool IsFalling => !body.isKinematic;

        private Subject<Unit> onStartFalling = new Subject<Unit>();
        private Subject<Unit> onBroken = new Subject<Unit>();

        public IObservable<Unit> OnStartFalling => onStartFalling;
        public IObservable<Unit> OnBroken => onBroken;

        /// <summary>
        /// 落ちているギミックを開始
        /// </summary>
        public void StartFall()
        {
            // Handing the body to physics is what makes the object drop and makes IsFalling true.
            body.isKinematic = false;
            animancer.Play(idleClip);
            onStartFalling.OnNext(Unit.Default);
        }

        public void StartShake()
        {
            animancer.Play(shakeClip);
            MasterAudio.PlaySound3DAtVector3AndForget(shakeSE, transform.position);
        }

        private void Start()
        {
            animancer.Play(idleClip);
            // Kinematic at Start keeps the object suspended until StartFall.
            body.isKinematic = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            // The IsFalling guard means only the first snowball contact starts the fall.
            if (!IsFalling && other.gameObject.CompareTag("SnowBall"))
            {
                StartFall();
            }

            // This check runs whether or not the object is falling, so touching it while it still
            // hangs also deals damage.
            if (other.gameObject.TryGetComponent<IDamageApplicable>(out var result))
            {
                // Apply damage
                ExplosionForce explosionForce = new ExplosionForce(transform.position, detectVerticalForce, detectHorizontalForce);
                ExplosionForceDamage damage = new ExplosionForceDamage(damageAmount, explosionForce, DamageLayer.All);
                damage.SetDamageSource(DamageSource.Gimmick);
                result.ApplyDamage(damage);
            }

            // Checked after damage, so a ground collider that can also take damage receives the
            // hit before the object breaks.
            if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
            {
                // The closest point on the ground's bounds places the impact effect where the
                // object landed.
                Vector3 groundPoint = other.ClosestPointOnBounds(transform.position);
                Instantiate(groundHitImpactPrefab, groundPoint, groundHitImpactPrefab.transform.rotation);
                Instantiate(breakEffectPrefab, transform.position, breakEffectPrefab.transform.rotation);
                MasterAudio.PlaySound3DAtVector3AndForget(breakSE, transform.position);
                // OnBroken is raised before Destroy, so subscribers react while the object still
                // exists.
                onBroken.OnNext(Unit.Default);
                Destroy(gameObject);
            }
        }
    }
}
