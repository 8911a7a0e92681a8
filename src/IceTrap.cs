/*
 * Places an ice block trap that plays its set sound in Start and breaks on its own after duration
 * seconds. Breaking spawns the break effect, plays the break sound and destroys the trap. If an
 * IFreezable enters the trigger first, it is frozen at the trap's position, and the trap is
 * destroyed without the break effect.
 */
using System;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 氷塊罠ギミック
    /// </summary>
    public class IceTrap : MonoBehaviour
    {
        [SerializeField]
        private float duration = 3.0f;

        [SerializeField]
        private TriggerEventObserver triggerEvent = default;

        [SerializeField, SoundGroup]
        private string setSE = "";

        [SerializeField]
        private GameObject breakEffectPrefab = default;

        [SerializeField, SoundGroup]
        private string breakSE = "";


        /// <summary>
        /// Public and callable before the timer fires; the destroy ends both subscriptions through
        /// TakeUntilDestroy.
        /// </summary>
        public void Break()
        {
            Instantiate(breakEffectPrefab, transform.position, breakEffectPrefab.transform.rotation);
            MasterAudio.PlaySoundAndForget(breakSE);
            Destroy(gameObject);
        }


        void Start()
        {
            triggerEvent.OnEnter.TakeUntilDestroy(this)
                .Select(other => other.gameObject.GetComponent<IFreezable>())
                .Where(freezable => freezable != null)
                .Subscribe(freezable =>
                {
                    freezable.Freeze(FreezeAmount, transform.position);
                    Destroy(gameObject);
                });

            // TakeUntilDestroy stops the pending timer if the trap was already destroyed by
            // freezing something.
            Observable.Timer(TimeSpan.FromSeconds(duration))
                .TakeUntilDestroy(this)
                .Subscribe(_ => Break());

            MasterAudio.PlaySoundAndForget(setSE);
        }
        private static readonly float FreezeAmount = 9999.0f;
    }
}
