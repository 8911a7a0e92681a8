/*
 * Times how long a portal is continuously charged and switches it to ready once the configured
 * duration is reached. Owners set charging each frame through SetIsOnCharging. Update accumulates
 * the time, and two subscriptions turn the ready and charging states into sounds and effect
 * objects. IsReady is exposed so portals can react to readiness.
 */
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ポータルのチャージ状態で見た目、状態を変更する
    /// </summary>
    public class PortalCharger : MonoBehaviour
    {
        [SerializeField, SoundGroup]private string chargeSE = "";
        [SerializeField, SoundGroup]private string readySE = "";
        
        [SerializeField] private GameObject chargeEffects;
        [SerializeField] private GameObject readyEffects;

        private float chargeReadyDuration;
        private float chargingElapsed;
        
        private readonly ReactiveProperty<bool> isOnCharging =new (false);
        public IReadOnlyReactiveProperty<bool> IsOnCharging => isOnCharging;
        
        private readonly ReactiveProperty<bool> isReady =new (false);
        public IReadOnlyReactiveProperty<bool> IsReady => isReady;
        
        /// <summary>
        /// Holds the looping charge sound, so it can be stopped when charging ends or the charge
        /// becomes ready.
        /// </summary>
        private readonly ManuallySoundPlayer soundPlayer = new ManuallySoundPlayer();
        
        /// <summary>
        /// チャージ完了までにかかる時間
        /// </summary>
        /// <param name="value"></param>
        public void SetChargeReadyDuration(float value) => chargeReadyDuration = value;
        
        /// <summary>
        /// 現在チャージ中なのかを設定
        /// </summary>
        /// <param name="value"></param>
        public void SetIsOnCharging(bool value) => isOnCharging.Value = value;
        
        private void Start()
        {
            isReady
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(isActive =>
                {
                    if (isActive)
                    {
                        // When the portal becomes ready, the ready sound plays and the charge
                        // sound is cut, even though charging continues.
                        MasterAudio.PlaySoundAndForget(readySE);
                        
                        StopChargeSE();
                    }
                    
                    readyEffects.SetActive(isActive);
                    
                });
            
            isOnCharging
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(isActive =>
                {
                    if (isActive)
                    {
                        PlayChargeSE();
                    }
                    else
                    {
                        StopChargeSE();
                    }

                    chargeEffects.SetActive(isActive);
                });
        }

        private void Update()
        {
            // Any frame without charging resets progress. For example, with a duration of 3,
            // leaving the portal at 2.5 seconds restarts the count from 0 on the next charge.
            if (!isOnCharging.Value)
            {
                chargingElapsed = 0;
                isReady.Value = false;
                return;
            }

            chargingElapsed += Time.deltaTime;
            // Once reached, ready stays true for as long as charging continues.
            if (chargeReadyDuration <= chargingElapsed)
            {
                isReady.Value = true;
            }
        }

        private void PlayChargeSE() => soundPlayer.Play(chargeSE);
        private void StopChargeSE() => soundPlayer.Stop();
    }
}
