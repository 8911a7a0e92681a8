/*
 * Breaks a placed obstacle when it receives damage or a drill kick. Both sources go through the
 * shared injected condition, so every break runs the same OnBroken handler. That handler spawns
 * the break effect at breakEffectPoint, reports the obstacle ID, plays the break sound and
 * destroys the object. Leaving the observed area also destroys the object, but without the effect,
 * report or sound.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     凍らせた雪だるまを設置して扉を開けたり橋を生成したりする落ちているモノ
    /// </summary>
    public class FreezableObstacle : MonoBehaviour
    {
        [SerializeField] private FieldObstacleID obstacleID;
        [SerializeField] private DamageReciever damageReciever;
        [SerializeField] private DrillKickReciever drillKickReciever;
        [SerializeField] private Transform breakEffectPoint;
        [SerializeField] private GameObject breakEffect;
        [SerializeField] private WithinAreaObserver withinAreaObserver;
        [Inject] private IFreezableObstacleConditionSetter condition;
        [Inject] private IDestroyObstacleEventTrigger destroyObstacleEvent;

        [SerializeField] [SoundGroup]
        private string breakSE = "";

        private void Start()
        {
            damageReciever.OnRecieved.TakeUntilDestroy(this)
                .Subscribe(recievedDamage =>
                {
                    condition.Break();
                });

            drillKickReciever.OnRecieved.TakeUntilDestroy(this)
                .Subscribe(_ => { condition.Break(); });

            condition.OnBroken.TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Instantiate(breakEffect, breakEffectPoint.position, Quaternion.identity);
                    destroyObstacleEvent.Notify(obstacleID);
                    MasterAudio.PlaySoundAndForget(breakSE);
                    Destroy(gameObject);
                });

            // FreezableObstacleSpawner watches for the instance's destruction, so with canRespawn
            // set it respawns after either path, silent exit or break.
            withinAreaObserver.OnExit.TakeUntilDestroy(this)
                .Subscribe(_ => { Destroy(gameObject); });
        }
    }
}
