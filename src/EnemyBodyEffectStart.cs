/*
 * Activates each transform found for transformId and plays every particle system beneath it, then
 * succeeds in the same execution. A null list does nothing.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBodyEffectStart")]
    public class EnemyBodyEffectStart : ActionBehaviour
    {
        [SerializeField] EnemyTransformId transformId;
        [Inject] IEnemyTransformFinder modelTransformListFinder;

        protected override void OnExecute()
        {
            var enemybodyTrans = modelTransformListFinder.FindTransformList(transformId);
            foreach (var trans in enemybodyTrans ?? System.Array.Empty<Transform>())
            {
                var obj = trans;
                obj.gameObject.SetActive(true);
                // Passing true also includes particle systems on inactive children, so those are
                // played as well.
                var srfx = trans.GetComponentsInChildren<ParticleSystem>(true);
                foreach (var fx in srfx)
                {
                    fx.Play();
                }
            }

            FinishExecute(true);
        }
    }
}
