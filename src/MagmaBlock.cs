/*
 * A fire block that hurts the player while lit and is put out by snowballs and freeze hits that
 * drain its health. At zero health it swaps to the extinguished model and starts a cooldown on
 * ignitionTimer. A second timer starts blinking shortly before the cooldown ends, and when the
 * cooldown ends the fire returns with full health. Awake must build health and timers before Start
 * subscribes to them.
 */
using UnityEngine;
using UniRx;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class MagmaBlock : MonoBehaviour, IFreezable
    {
        [SerializeField]
        private TriggerEventObserver playerDamageTrigger;
        [SerializeField]
        private TriggerEventObserver snowballTrigger;
        [SerializeField]
        private DamageReciever snowballDamageReciever;
        [SerializeField]
        private GameObject extinguishModel;
        [SerializeField]
        private ParticlePlayer extinguishEffect;
        [SerializeField]
        private GameObject ignitionModel;
        [SerializeField]
        private ParticlePlayer ignitionEffect;
        [SerializeField]
        private MagmaBlockBlinker blinker;
        [SerializeField]
        private MagmaBlockSettings settings;

        [SerializeField]
        [SoundGroup]
        private string ignitionSE = "";
        [SerializeField]
        [SoundGroup]
        private string extinguishSE = "";

        private FloatHealth health;
        private InternalTimer ignitionSignTimer;
        private InternalTimer ignitionTimer;
        /// <summary>
        /// The cooldown is the extinguished period: it lasts exactly while ignitionTimer runs.
        /// </summary>
        private bool IsOnCoolTime => ignitionTimer.IsActive;

        public void Freeze(float amount, Vector3 hitPosition, IDamageOwner damageOwner)
        {
            // Scales per-bullet damage by the freeze amount, so RecieveDamageOnDetectBullet 10 and
            // amount 0.5 subtract 5.
            Damage(settings.RecieveDamageOnDetectBullet * amount);
        }

        private void Awake()
        {
            ignitionTimer = new InternalTimer(this);
            ignitionSignTimer = new InternalTimer(this);

            // HP作成
            health = new FloatHealth();
            health.SetHpMax(settings.HpAmount);
            health.SetHp(settings.HpAmount);
        }

        private void Start()
        {
            // 火を消す条件
            health.Hp
                .TakeUntilDestroy(this)
                .DistinctUntilChanged()
                .Where(value => value <= 0)
                .Subscribe(_ =>
                {
                    // Fires for each new health value at or below zero.
                    ExtinguishFire();
                });
            // 火をつける条件
            ignitionTimer.OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    IgnitionFire();
                });

            // 予告演出
            ignitionSignTimer.OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    blinker.StartBlink();
                });

            // 雪玉でのダメージ処理
            snowballDamageReciever.OnRecieved
                .TakeUntilDestroy(this)
                .Subscribe(recievedDamage =>
                {
                    // Detection hits from balls are marked as not hit, and only explosion damage
                    // reduces health here.
                    if (recievedDamage.Damage is BallDetectDamage)
                    {
                        recievedDamage.Result.IsHit = false;
                    }
                    
                    if (recievedDamage.Damage is BallExplosionDamage)
                    {
                        Damage(settings.RecieveDamageOnDetectBall);
                    }
                });
            snowballTrigger.OnStay
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    // Snowballs can also drain health through this trigger and through collision
                    // contact, each applying RecieveDamageOnDetectBall per physics report.
                    if (other.gameObject.CompareTag("SnowBall"))
                    {
                        Damage(settings.RecieveDamageOnDetectBall);
                    }
                });

            // プレイヤーへのダメージ処理
            playerDamageTrigger.OnStay
                .TakeUntilDestroy(this)
                .Where(_ => IsOnCoolTime == false)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    // Reached only while not cooling down, so the block hurts the player only
                    // while lit; it applies damage on each OnStay report.
                    if (other.gameObject.TryGetComponent(out IDamageApplicable applicable))
                    {
                        var damage = new MagmaBlockDamage(settings.GiveDamageOnDetectPlayer, DamageLayer.Player);
                        applicable.ApplyDamage(damage);
                    }
                });
            
            // Starts with the lit model shown.
            UpdateBlockModel(true);
        }

        private void OnCollisionStay(Collision other)
        {
            if(other.gameObject.CompareTag("SnowBall"))
            {
                Damage(settings.RecieveDamageOnDetectBall);
            }
        }

        private void Damage(float value)
        {
            health.Sub(value);

            // During the cooldown each further hit restarts both timers, pushing reignition back
            // by the full CoolTime.
            if (IsOnCoolTime)
            {
                StartCoolTime();
            }
        }

        private void ExtinguishFire()
        {           
            UpdateBlockModel(false);
            extinguishEffect.Play(false);
            StartCoolTime();
            MasterAudio.PlaySoundAndForget(extinguishSE);
        }

        private void IgnitionFire()
        {
            UpdateBlockModel(true);
            ignitionEffect.Play(false);
            blinker.StopBlink();
            // Full health again, so the next extinguish needs HpAmount of damage.
            health.SetHp(settings.HpAmount);
            MasterAudio.PlaySoundAndForget(ignitionSE);
        }

        private void StartCoolTime()
        {
            ignitionTimer.Start(settings.CoolTime);
            // The sign timer ends IgnitionSignTime earlier: with CoolTime 5 and IgnitionSignTime
            // 2, blinking starts at 3 and the fire returns at 5.
            ignitionSignTimer.Start(settings.CoolTime - settings.IgnitionSignTime);
            // Stops any blink left from an earlier countdown when the timers restart.
            blinker.StopBlink();
        }

        private void UpdateBlockModel(bool isOnIgnition)
        {
            // Exactly one of the two models is active at a time.
            extinguishModel.SetActive(isOnIgnition == false);
            ignitionModel.SetActive(isOnIgnition);
        }
    }
}
