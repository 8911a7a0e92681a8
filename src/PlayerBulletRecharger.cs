/*
 * Refills bullets continuously while the shooter is not firing, adding a fraction of a bullet each
 * frame. This runs through one per-frame UniRx subscription kept in a disposable collection.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class PlayerBulletRecharger : IDisposable
    {
        private IPlayerIceShooter playerIceShooter;
        private PlayerBulletRemaining bulletRemaining;
        private CompositeDisposable disposables;

        private float rechargeInterval;

        public PlayerBulletRecharger(IPlayerIceShooter playerIceShooter, PlayerBulletRemaining bulletRemaining)
        {
            this.playerIceShooter = playerIceShooter;
            this.bulletRemaining = bulletRemaining;
            disposables = new CompositeDisposable();
        }

        public void SetRechargeInterval(float interval)
        {
            rechargeInterval = interval;
        }

        public void Start()
        {
            // Clearing first keeps repeated Start calls from stacking several refill
            // subscriptions.
            Stop();

            Observable.EveryUpdate()
                .Where(_ => !playerIceShooter.IsShooting)
                .Subscribe(_ => { bulletRemaining.AddRemaining(Time.deltaTime / rechargeInterval); })
                .AddTo(disposables);
        }

        public void Stop()
        {
            // Clear disposes the current subscription but leaves the collection usable, unlike
            // Dispose.
            disposables.Clear();
        }

        public void Dispose()
        {
            playerIceShooter = null;
            bulletRemaining = null;
            disposables.Dispose();
        }
    }
}
