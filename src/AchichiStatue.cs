/*
 * Runs a fire-breathing statue that spins its nozzle and damages anything with an
 * IDamageApplicable that stays inside a box trigger. A switch event turns the statue on or off,
 * and Save/Load store that on/off state under the object's unique ID. When shotInterval is above
 * zero, two timers take turns: the interval timer's finish resumes firing and starts the duration
 * timer, whose finish pauses firing and restarts the interval timer. With no interval the statue
 * fires without stopping while active. Start must build the hit-box tween before the first
 * SetIsActive, because Pause and Resume drive that tween.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class AchichiStatue : MonoBehaviour, IAreaConditionSave
    {
        [SerializeField]
        private int damageAmount;
        [SerializeField]
        private float shotRange;
        [SerializeField]
        private float shotInterval;
        [SerializeField, Header("放射時間")]
        private float shotDuration;
        [SerializeField]
        private RotationType rotationType;
        [SerializeField, Header("回転スピード(マイナスで逆回転)")]
        private float rotationSpeed;
        [SerializeField, Header("回転範囲")]
        private float rotationRange;
        [SerializeField, Header("最初から火を吹くか[スイッチ用の設定]")]
        private bool isAttackableOnStart;
        [SerializeField]
        private MeshRenderer statueRenderer;
        [SerializeField]
        private Material pauseMaterial, resumeMaterial;
        [SerializeField]
        private Transform rotationRoot;
        [SerializeField]
        private ParticleEmmisionController emmisionController;
        [SerializeField]
        private ParticleSystem particle;
        [SerializeField]
        [SoundGroup]
        private string shotStartSE = "";
        [SerializeField]
        [SoundGroup]
        private string shotLoopSE = "";
        [SerializeField]
        private BoxCollider hitArea;
        [SerializeField]
        private TriggerEventObserver triggerEvent;
        [SerializeField]
        private GameObject attackRoot;
        [SerializeField]
        private SwitchGimmickTarget switchGimmickTarget;
        [SerializeField]
        private UniqueObjectID uniqueObjectID;
        private InternalTimer shotIntervalTimer;
        private InternalTimer shotDurationTimer;
        private float elapsedTime;
        private ManuallySoundPlayer soundPlayer = new();
        private Tweener tweener;

        /// <summary>
        /// Reads the attack root's activeInHierarchy, so this is also false when a parent object is
        /// inactive; Save stores this value.
        /// </summary>
        private bool IsActive => attackRoot.activeInHierarchy;
        /// <summary>
        /// A zero or negative interval means continuous fire with no on/off cycle.
        /// </summary>
        private bool HasInterval => shotInterval > 0;


        /// <summary>
        /// Reuses the stored condition for this ID if there is one, otherwise creates and registers
        /// a new one, then writes the current active flag into it.
        /// </summary>
        public void Save(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            var gimmickCondition = null as GimmickCondition;
            if (!areaCondition.TryGetGimmickCondition(id, out gimmickCondition))
            {
                gimmickCondition = new AchichiStatueCondition();

                areaCondition.TryAddGimmickCondition(id, gimmickCondition);
            }

            (gimmickCondition as AchichiStatueCondition).SetIsActive(IsActive);
        }

        /// <summary>
        /// When no record exists for this ID, nothing changes and the state set up in Start stays.
        /// </summary>
        public void Load(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            var gimmickCondition = null as GimmickCondition;
            if (areaCondition.TryGetGimmickCondition(id, out gimmickCondition))
            {
                var statueCondition = gimmickCondition as AchichiStatueCondition;

                SetIsActive(statueCondition.IsActive);
            }
        }

        private void Awake()
        {
            shotIntervalTimer = new(this);
            shotDurationTimer = new(this);
        }

        private void Start()
        {
            switchGimmickTarget
                .OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    // XOR against the start flag means a switch value of true inverts the default:
                    // a statue that starts firing is turned off, and one that starts idle is
                    // turned on.
                    var shouldActivate = value ^ isAttackableOnStart;
                    SetIsActive(shouldActivate);
                });

            triggerEvent
                .OnStay
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    // Damage is applied on every stay event while the object is inside, aimed at
                    // the Player and SnowBall layers.
                    if (other.gameObject.TryGetComponent<IDamageApplicable>(out var applicable))
                    {
                        var damage = new AchichiStatueDamage(damageAmount, DamageLayer.Player | DamageLayer.SnowBall);
                        applicable.ApplyDamage(damage);
                    }
                });

            // Together with the duration timer's handler, this forms the repeating fire/rest
            // cycle; each timer's finish starts the other.
            shotIntervalTimer
                .OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Resume();
                    shotDurationTimer.Start(shotDuration);
                });

            shotDurationTimer
                .OnFinished
                .TakeUntilDestroy(this)
                .Subscribe( _ =>
                {
                    Pause();

                    shotIntervalTimer.Start(shotInterval);
                });

            // UpdateShotRange creates the tweener that Pause and Resume rewind and restart, so it
            // has to run before SetIsActive.
            UpdateParticleLifeTime();
            UpdateShotRange();
            SetIsActive(isAttackableOnStart);
        }

        private void Update()
        {
            // The root's up axis in its own local space, so rotating about it spins the nozzle
            // around its own up direction.
            var forward = rotationRoot.InverseTransformVector(rotationRoot.up);

            switch (rotationType)
            {
                case RotationType.Constant:
                    {
                        // rotationSpeed counts turns per second, e.g. 0.5 at 60 fps gives 0.5 ×
                        // 360 / 60 = 3 degrees per frame; a negative value spins the other way.
                        var angle = rotationSpeed * 360 * Time.deltaTime;
                        rotationRoot.localRotation *= Quaternion.AngleAxis(angle, forward);
                        break;
                    }
                case RotationType.PingPong:
                    {
                        // Guards the division by rotationRange below.
                        if(Mathf.Approximately(rotationRange, 0) == false)
                        {
                            // With rotationRange 90 and speed 1, elapsedTime grows by 4 per
                            // second; sin(π·t) repeats every 2 units, so one full swing takes 0.5
                            // s.
                            elapsedTime += Time.deltaTime * rotationSpeed * (360 / rotationRange);

                            var rad = Mathf.Sin(Mathf.PI * elapsedTime);

                            // Sets an absolute rotation each frame that swings between
                            // −rotationRange and +rotationRange degrees.
                            rotationRoot.localRotation = Quaternion.AngleAxis(rotationRange * rad, forward);
                        }
                        break;
                    }
            }
        }

        private void Pause()
        {
            hitArea.enabled = false;
            // A zero Z scale collapses the hit box to zero depth, so the damage area grows again
            // from the nozzle on the next Resume.
            hitArea.transform.localScale = new Vector3(1.0f, 1.0f, 0.0f);

            tweener.Rewind();
            tweener.Pause();

            emmisionController.Pause();

            statueRenderer.material = pauseMaterial;

            soundPlayer.FadeOut();
        }

        private void Resume()
        {
            hitArea.enabled = true;

            // Grows the hit box Z scale from 0 to 1 over the time the flame takes to reach
            // shotRange, so the damage front follows the particles.
            tweener.Restart();

            emmisionController.Resume();

            statueRenderer.material = resumeMaterial;

            MasterAudio.PlaySoundAndForget(shotStartSE);
            // The start sound plays on every burst, but the loop is only started when it is not
            // already playing, so it is never stacked.
            if (soundPlayer.IsPlaying == false)
            {
                soundPlayer.Play(shotLoopSE);
            }
        }

        private void SetIsActive(bool isActive)
        {
            attackRoot.SetActive(isActive);

            if (isActive)
            {
                if (HasInterval)
                {
                    // Activation with an interval begins in the rest phase, so the first burst
                    // comes after shotInterval. The running burst timer is stopped so it cannot
                    // later restart the interval timer a second time.
                    Pause();
                    shotDurationTimer.Stop();
                    shotIntervalTimer.Start(shotInterval);
                }
                else
                {
                    Resume();
                }
            }
            else
            {
                // Both timers are stopped before pausing, so no pending timer can resume firing
                // while the statue is inactive.
                shotIntervalTimer.Stop();
                shotDurationTimer.Stop();
                Pause();
            }
        }

        private void UpdateParticleLifeTime()
        {
            var main = particle.main;
            // Reads the constant start speed. Lifetime = range / speed, so particles die at the
            // shot range: range 6 at speed 3 gives 2 s.
            var lifeTime = shotRange / main.startSpeed.constant;
            main.startLifetime = lifeTime;
        }

        private void UpdateShotRange()
        {
            var size = hitArea.size;
            var center = hitArea.center;
            // Depth equals the range and the centre sits at half of it, so the box spans local Z 0
            // to shotRange: range 6 gives size 6 centred at 3.
            size.z = shotRange;
            center.z = shotRange / 2;

            hitArea.size = size;
            hitArea.center = center;
            hitArea.transform.localScale = new Vector3(1.0f, 1.0f, 0.0f);

            var main = particle.main;
            // Simulation speed scales how fast particles travel: range 6, speed 3 and simulation
            // speed 2 give 1 s.
            var totalDuration = shotRange / (main.startSpeed.constant * main.simulationSpeed);

            // Created paused with auto-kill off so Pause and Resume can rewind and restart the
            // same tween many times; SetLink ties its life to this GameObject.
            tweener = hitArea.transform
                .DOScaleZ(1, totalDuration)
                .SetEase(Ease.Linear)
                .Pause()
                .SetAutoKill(false)
                .SetLink(this.gameObject);
        }

        private void OnDestroy()
        {
            // Fades the loop sound so it does not keep playing after the statue is gone.
            soundPlayer.FadeOut();
        }

        public enum RotationType
        {
            Constant,
            PingPong
        }
    }

    /// <summary>
    /// Holds only the on/off flag; rotation angle and timer phase are not part of the saved state.
    /// </summary>
    public class AchichiStatueCondition : GimmickCondition
    {
        public bool IsActive { get; private set; }

        public void SetIsActive(bool value) => IsActive = value;
    }
}
