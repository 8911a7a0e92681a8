/*
 * Drives the player's visual effects. Awake pauses the move, jump and skate emitters; Start spawns
 * the spin effect on the hips bone and the ability effect, and makes skate emission follow the
 * skating condition. Other components call the spawn and jump methods, and Update feeds the
 * player's velocity to the move smoke every frame.
 */
using UniRx;
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    public class PlayerEffects : MonoBehaviour
    {
        [SerializeField]
        private PlayerCharacterController playerController;

        [SerializeField]
        private ParticleSystem moveSmoke;

        [SerializeField]
        private ParticleEmmisionController moveEffect;

        [SerializeField]
        private ParticleEmmisionController jumpEffect;

        [SerializeField]
        private ParticleEmmisionController skateEffect;

        [SerializeField]
        private GameObject hitEffect;

        [SerializeField]
        private Transform hitEffectParent;

        [SerializeField]
        private GameObject landEffect;

        [SerializeField]
        private ParticleEmmisionController spinEffectPrefab;

        [SerializeField]
        private Transform princeOfSteelParent;

        [SerializeField]
        private GameObject princeOfSteelEffectPrefab;

        [Inject] private IPlayerCharacterModel playerCharacterModel;
        [Inject] private IPlayerSkatingCondition skatingCondition;
        [Inject] private IPlayer player;

        /// <summary>
        /// Null until Start has run, because it is spawned on the hips bone there.
        /// </summary>
        public ParticleEmmisionController SpinEffect { get; private set; }
        public ParticleEmmisionController MoveEffect => moveEffect;

        public void SpawnLandEffect()
        {
            Instantiate(landEffect, transform.position, Quaternion.identity);
        }

        public void SpawnHitEffect()
        {
            // Parented to hitEffectParent and snapped to its origin and rotation, so it follows
            // that transform.
            GameObject instance = Instantiate(hitEffect, hitEffectParent);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
        }

        public void PlayJumpEffect()
        {
            // The jump effect is turned off at once and is resumed and re-enabled one frame later.
            jumpEffect.gameObject.SetActive(false);
            Observable.TimerFrame(1)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    jumpEffect.Resume();
                    jumpEffect.gameObject.SetActive(true);
                });
        }

        public void PauseJumpEffect()
        {
            jumpEffect.Pause();
        }

        private void Awake()
        {
            moveEffect.Pause();
            jumpEffect.Pause();
            skateEffect.Pause();
        }

        private void Start()
        {
            Transform hipsBone = playerCharacterModel.Model.Animator.Animator.GetBoneTransform(HumanBodyBones.Hips);
            SpinEffect = Instantiate(spinEffectPrefab, hipsBone);
            SpinEffect.Pause();

            if (player.AbilitySlot.HasAnyAbility(AbilityType.PrinceOfSteel))
            {
                Instantiate(princeOfSteelEffectPrefab, princeOfSteelParent);
            }

            // The skating flag is polled every frame. The current value is emitted on subscribe,
            // so the skate emitter is set right away.
            this.ObserveEveryValueChanged(_ => skatingCondition.IsOnSkating)
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(isOnSkating =>
                {
                    if (isOnSkating)
                    {
                        skateEffect.Resume();
                    }
                    else
                    {
                        skateEffect.Pause();
                    }
                });
        }

        private void Update()
        {
            var main = moveSmoke.main;
            // Custom mode makes the particle system use the controller's velocity as the emitter
            // velocity instead of one taken from transform movement.
            main.emitterVelocityMode = ParticleSystemEmitterVelocityMode.Custom;
            main.emitterVelocity = playerController.Velocity;
        }
    }
}
