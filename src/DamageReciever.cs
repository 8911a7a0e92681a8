using System;
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// Hit point for damage: every call wraps the damage in a RecievedDamage. Subscribers are told
    /// only when the damage targets share a flag with this component's serialized layer, and the
    /// returned result reports IsHit either way.
    /// </summary>
    public class DamageReciever : MonoBehaviour, IDamageApplicable
    {
        public IObservable<RecievedDamage> OnRecieved => this.onRecieved;

        [SerializeField]
        private DamageLayer layer;

        private readonly Subject<RecievedDamage> onRecieved = new Subject<RecievedDamage>();

        public DamageResult ApplyDamage(Damage damage)
        {
            var recieved = new RecievedDamage(damage);
            // Bitwise flag test: for example, targets Player|Enemy against a layer of Enemy leave
            // a non-zero result, so it counts as a hit.
            if ((damage.Targets & this.layer) != 0)
            {
                recieved.Result.IsHit = true;
                this.onRecieved.OnNext(recieved);
            }

            return recieved.Result;
        }

        GameObject IDamageApplicable.gameObject => gameObject;
    }
}
