/*
 * Runs one ice projectile. Launch sets its velocity and starts a lifetime countdown. The bullet
 * breaks when that countdown ends, when it collides with anything not tagged Bullet or Player, or
 * when its trigger touches an object with an IFreezable component, which it then freezes. Breaking
 * only sets a flag, stops the timer and fires OnBroken; the object is not destroyed here. The
 * shape and trail setters choose which child visuals show, and the freeze amount and damage owner
 * must be set before a hit for the freeze call to carry them.
 */
using System;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class IceBullet : MonoBehaviour
    {
        [Serializable]
        private class IceBulletShapeBinding
        {
            [SerializeField] private IceBulletShape bulletShape;
            [SerializeField] private GameObject bulletObj;

            public IceBulletShape BulletShape => bulletShape;
            public GameObject BulletObj => bulletObj;
        }

        [Serializable]
        private class IceBulletTrailBinding
        {
            [SerializeField] private IceBulletTrail bulletTrail;
            [SerializeField] private GameObject trailObj;

            public IceBulletTrail BulletTrail => bulletTrail;
            public GameObject TrailObj => trailObj;
        }

        [SerializeField] private float lifeTime = 3.0f;
        [SerializeField] private IceBulletShapeBinding[] bulletShapeBindings;
        [SerializeField] private IceBulletTrailBinding[] bulletTrailBindings;
        [SerializeField] private GameObject breakEffect;
        [SerializeField] private GameObject hitEffect;
        [SerializeField] private Rigidbody rigidBody;

        [SerializeField, SoundGroup] private string hitSE = "";
        private bool isBroken;
        /// <summary>
        /// Created in Awake rather than at its declaration, because it is constructed with this
        /// component and a field initializer cannot reference this.
        /// </summary>
        private InternalTimer lifeTimeTimer;
        private readonly Subject<Unit> onBroken = new();

        private float freezeAmount;
        private IDamageOwner damageOwner;
        public IObservable<Unit> OnBroken => onBroken;

        public void SetFreezeAmount(float value)
        {
            freezeAmount = value;
        }

        public void SetDamageOwner(IDamageOwner damageOwner)
        {
            this.damageOwner = damageOwner;
        }

        public void Launch(Vector3 force)
        {
            // The vector is assigned directly as velocity, so its length is the launch speed
            // regardless of mass.
            rigidBody.velocity = force;
            rigidBody.angularVelocity = Vector3.zero;

            // Clearing the flag lets a bullet that already broke be launched again.
            isBroken = false;
            lifeTimeTimer.Start(lifeTime);
        }

        public void SetBulletShape(IceBulletShape bulletShape)
        {
            foreach (var shapeBinding in bulletShapeBindings)
            {
                // Only bindings matching the shape stay active; if none match, every bullet object
                // is hidden.
                var isActive = shapeBinding.BulletShape == bulletShape;
                shapeBinding.BulletObj.SetActive(isActive);
            }
        }

        public void SetTrailType(IceBulletTrail bulletTrail)
        {
            foreach (var shapeBinding in bulletTrailBindings)
            {
                var isActive = shapeBinding.BulletTrail == bulletTrail;
                shapeBinding.TrailObj.SetActive(isActive);
            }
        }

        private void Break()
        {
            isBroken = true;

            lifeTimeTimer.Stop();
            onBroken.OnNext(Unit.Default);
        }

        private void Awake()
        {
            lifeTimeTimer = new InternalTimer(this);
        }

        private void Start()
        {
            lifeTimeTimer.OnFinished.TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Break();
                });
        }

        private void OnCollisionEnter(Collision other)
        {
            // Prevents a second break from a later collision or trigger in the same flight.
            if (isBroken) return;

            if (other.gameObject.CompareTag("Bullet"))
            {
                return;
            }

            if (other.gameObject.CompareTag("Player"))
            {
                return;
            }


            // The break effect uses the bullet's own position and rotation, not the contact point.
            Instantiate(breakEffect, transform.position, transform.rotation);
            MasterAudio.PlaySound3DAtVector3AndForget(hitSE, transform.position);

            Break();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (isBroken) return;

            // Objects without IFreezable are passed through without breaking the bullet.
            if (other.gameObject.TryGetComponent<IFreezable>(out var freezable))
            {
                Instantiate(hitEffect, transform.position, transform.rotation);
                freezable.Freeze(freezeAmount, transform.position, damageOwner);
                MasterAudio.PlaySound3DAtVector3AndForget(hitSE, transform.position);

                Break();
            }
        }
    }
}
