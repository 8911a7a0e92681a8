/*
 * Entry point for damage aimed at this player. It filters by layer, lets an active drill kick
 * counter a rolling attack, and forwards real hits to OnRecieved, returning the result to the
 * caller.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class PlayerDamageReciever : MonoBehaviour, IDamageApplicable
    {
        [SerializeField]
        private DamageLayer layer;

        [SerializeField]
        private PlayerDrillKick drillKick;

        private readonly Subject<RecievedDamage> onRecieved = new Subject<RecievedDamage>();

        public IObservable<RecievedDamage> OnRecieved => onRecieved;

        public DamageResult ApplyDamage(Damage damage)
        {
            var recieved = new RecievedDamage(damage);

            // The target mask must share at least one bit with this player's layer; otherwise the
            // result comes back without IsHit being set.
            if ((damage.Targets & layer) == 0) return recieved.Result;

            if (drillKick.IsPlaying)
            {
                if (damage is NinjaDaemonRollingDamage rollingDamage)
                {
                    // The rolling attack is countered instead of landing: it is handed a shock
                    // wave from this player, and no event is raised.
                    recieved.Result.IsHit = false;
                    rollingDamage.SetPlayerDrillKick(drillKick.CreateShockWaveDamage());
                    return recieved.Result;
                }
            }

            recieved.Result.IsHit = true;
            onRecieved.OnNext(recieved);
            return recieved.Result;
        }
    }
}
