/*
 * Decorator that passes once a collider on a layer in layerMask has entered or stayed in this
 * object's trigger since the node started. Both trigger streams are subscribed once in OnAwake for
 * this component's lifetime, and OnStart clears the flag.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Zenject;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/TriggerIsHit")]
    public class TriggerIsHit : Decorator
    {
        [SerializeField] LayerMask layerMask;

        bool hit = false;
        protected override void OnAwake()
        {
            this.OnTriggerStayAsObservable()
                .Subscribe(collider => OnHit(collider))
                .AddTo(this);
            this.OnTriggerEnterAsObservable()
                .Subscribe(collider => OnHit(collider))
                .AddTo(this);
        }
        protected override void OnStart()
        {
            hit = false;
        }

        protected override bool OnConditionCheck()
        {
            return hit;
        }

        private void OnHit(Collider collider)
        {

            // A collider on layer 8 gives 1<<8; if the mask includes layer 8 the result is nonzero
            // and counts as a hit.
            if ((1 << collider.gameObject.layer & layerMask) != 0)
            {
                hit = true;
            }
        }
    }
}
