/*
 * Plays audio feedback when this enemy takes damage. Every damage event plays the hit sound at the
 * current position. If a voice clip is set, the enemy is not knocked down and the damage came from
 * a snowball, the voice follows after damageVoiceDelay seconds.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyDamageSEPlayer : MonoBehaviour
    {
        [SerializeField] string damageSE = "SE_Boss01_damage_A_01";
        [SerializeField] string damageVoice;
        [SerializeField] float damageVoiceDelay = 0.066f;

        [Inject] IEnemyDamageObservable enemyStatusObservable;
        [Inject] IEnemyDeadState enemyStatus;
        [Inject] IEnemyKnockdown enemyKnockdown;

        void Start()
        {
            enemyStatusObservable.OnDamage().Subscribe(damage =>
            {
                MasterAudio.PlaySound3DAtVector3AndForget(damageSE, transform.position);
                if (!string.IsNullOrEmpty(damageVoice) && !enemyKnockdown.IsKnockdown && damage.IsSnowBallDamage())
                {
                    Observable.Timer(System.TimeSpan.FromSeconds(damageVoiceDelay)).Subscribe(_ =>
                    {
                        // Death is checked when the timer fires, so an enemy that dies within the
                        // delay plays no voice.
                        if(enemyStatus.IsDead)
                        {
                            return;
                        }

                        MasterAudio.PlaySound3DAtVector3AndForget(damageVoice, transform.position);
                    }).AddTo(this);
                }
            }).AddTo(this);
        }
    }
}
