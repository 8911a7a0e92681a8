/*
 * Turns an enemy's damage, death, revive and freeze events into voices, pooled particle effects
 * and gadget status flags. Damage effects and defeat reporting listen to the same damage stream in
 * two separate subscriptions, and both ignore hits taken while frozen. The deadStatusId flag is
 * raised on a defeat through damage or on an instant death, and lowered again on revive. All
 * subscriptions end when this object is destroyed.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyPresenter : MonoBehaviour
    {
        /// <summary>
        /// Also played when the enemy freezes.
        /// </summary>
        [SerializeField]
        [SoundGroup]
        private string damageVoice = "";
        [SerializeField]
        [SoundGroup]
        private string deadVoice = "Voice_R-daemon_Blowaway_01";

        [SerializeField]
        private EnemyIdSettings enemyIdSettings;

        [SerializeField]
        private Transform damageEffectPosition;
        [SerializeField]
        private ParticlePlayerSpawnObject damageHitEffect;
        [SerializeField]
        private ParticlePlayerSpawnObject damageImpactEffect;
        /// <summary>
        /// When set, hit effects appear at the reported hit point instead of at
        /// damageEffectPosition; the rotation always comes from damageEffectPosition.
        /// </summary>
        [SerializeField]
        private bool hitEffectClosePoint;
        [SerializeField]
        private ParticlePlayerSpawnObject instantDeadEffect;
        [SerializeField]
        private EnemyStatusId deadStatusId;

        [Inject]
        private IEnemyFreezable enemyFreezable;
        [Inject]
        private IEnemyDeadState deadState;
        [Inject]
        private IEnemyDamageObservable enemyStatusObservable;
        [Inject]
        private IDefeatEnemyEventTrigger defeatEnemyEvent;
        [Inject]
        private IEnemyStatusSetter gadgetEventSender;
        [Inject]
        private IEnemyVoicePlayer voicePlayer;
        [Inject]
        private IInGameParticlePool particlePool;


        private void Start()
        {
            //--- Damage
            enemyStatusObservable.OnDamage()
                .TakeUntilDestroy(this)
                .Where(_ => !enemyFreezable.IsFrozen)
                .Subscribe(damageMessage =>
                {
                    Vector3 position = hitEffectClosePoint ? damageMessage.HitPosition : damageEffectPosition.position;
                    Quaternion rotation = damageEffectPosition.rotation;
                    // Snowball hits get the voice and the hit effect, any other damage only the
                    // impact effect, and either effect is skipped when unset.
                    if (damageMessage.IsSnowBallDamage())
                    {
                        voicePlayer.PlayVoice(damageVoice);
                        if (damageHitEffect != null)
                        {
                            particlePool.Spawn(damageHitEffect, position, rotation);
                        }
                    }
                    else
                    {
                        if (damageImpactEffect != null)
                        {
                            particlePool.Spawn(damageImpactEffect, position, rotation);
                        }
                    }
                });

            //--- Dead
            IPlayerID lastDamageOwner = null;
            // lastDamageOwner is captured by this closure and overwritten on every hit, so a
            // non-player hit clears it and a defeat is credited only to a player who dealt that
            // final hit.
            enemyStatusObservable.OnDamage()
                .TakeUntilDestroy(this)
                .Where(_ => !enemyFreezable.IsFrozen)
                .Subscribe(damageMessage =>
                {
                    DamageOwnerPlayer damageOwner = damageMessage.Damage.Owner as DamageOwnerPlayer;
                    if (damageOwner != null)
                    {
                        lastDamageOwner = damageOwner.ID;
                    }
                    else
                    {
                        lastDamageOwner = null;
                    }

                    // The dead check runs only for unfrozen hits, so a killing blow taken while
                    // frozen does not report the defeat from this subscription.
                    if (deadState.IsDead)
                    {
                        DefeatEnemyContents defeatEnemyContents = new DefeatEnemyContents(
                            lastDamageOwner,
                            enemyIdSettings.ID,
                            damageMessage.Damage,
                            gameObject.transform.position);

                        // ●最後に敵にダメージを与えたプレイヤーのIDを敵を倒した時の情報に渡します
                        defeatEnemyEvent.Notify(defeatEnemyContents);

                        // ●ギミックに敵が倒れたことを伝達します
                        gadgetEventSender.SetEnable(deadStatusId, true);

                        voicePlayer.PlayVoice(deadVoice);
                    }
                });
            // An instant death never goes through the damage stream, so the gadget is told about
            // it here instead; the effect is played only when one is set.
            deadState.OnDeadAlways()
                .TakeUntilDestroy(this)
                .Where(deadState => deadState == EnemyDeadState.Immediately)
                .Subscribe(deadState =>
                {
                    // This local name shadows the component's transform property.
                    Transform transform = gameObject.transform;
                    if (instantDeadEffect != null)
                    {
                        // ●即死エフェクトを再生します
                        particlePool.Spawn(instantDeadEffect, transform.position, transform.rotation);
                    }

                    // ●ギミックに敵が倒れたことを伝達します
                    gadgetEventSender.SetEnable(deadStatusId, true);
                });
            // Revive lowers the same status flag that a defeat raised.
            deadState.OnRevive()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // ●ギミックに敵が復活したことを伝達します
                    gadgetEventSender.SetEnable(deadStatusId, false);
                });

            //--- Freeze
            enemyFreezable.OnFreeze()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    voicePlayer.PlayVoice(damageVoice);
                });
        }
    }
}
