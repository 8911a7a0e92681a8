/*
 * Read-only ice shooter state: remaining bullets, a shot stream and whether shooting is in
 * progress.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IPlayerIceShooter
    {
        PlayerBulletRemaining BulletRemaining { get; }
        
        IObservable<Unit> OnShot { get; }

        bool IsShooting { get; }
    }
}
