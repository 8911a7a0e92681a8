/*
 * Stops every ParticleSystem under an effect object, inactive ones included, then keeps running
 * until none of them reports isPlaying. The systems are looked up again only when the effect
 * object differs from the one seen last time, so repeated runs on the same effect reuse the array.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    /// <summary>
    /// エフェクトゲームオブジェクトを受け取り、すべてのパーティクルを消化するまで待つ
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/EffectAllStopWait")]
    public class EffectAllStopWait : ActionBehaviour
    {
        [SerializeField] private FlexibleGameObject effectObject;
        private GameObject effectInstance;
        private ParticleSystem[] particleSystems;

        protected override void OnStart()
        {
            if (effectObject.value != effectInstance)
            {
                effectInstance = effectObject.value;
                particleSystems = effectInstance.GetComponentsInChildren<ParticleSystem>(true);
            }

            foreach (var particle in particleSystems)
            {
                // Passing true also stops each system's child systems.
                particle.Stop(true);
            }
        }

        protected override void OnExecute()
        {
            foreach (var particle in particleSystems)
            {
                if (particle.isPlaying)
                {
                    return;
                }
            }

            FinishExecute(true);
        }
    }
}
