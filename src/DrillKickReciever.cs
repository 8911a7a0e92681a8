using System;
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// Target for drill kicks. ApplyDrillKick emits a Unit to OnRecieved subscribers, and the
    /// serialized CanPenetrate flag is exposed read-only.
    /// </summary>
    public class DrillKickReciever : MonoBehaviour, IDrillKickApplicable
    {
        public IObservable<Unit> OnRecieved => this.onRecieved;

        /// <summary>
        /// 貫通可能かどうか
        /// </summary>
        public bool CanPenetrate => this.canPenetrate;

        [SerializeField]
        private bool canPenetrate;

        /// <summary>
        /// The subject is never completed, so subscribers stay attached until they dispose.
        /// </summary>
        private readonly Subject<Unit> onRecieved = new Subject<Unit>();

        public void ApplyDrillKick()
        {
            this.onRecieved.OnNext(Unit.Default);
        }
    }
}
