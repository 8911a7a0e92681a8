/*
 * Stops every particle system beneath each transform found for transformId, including inactive
 * children, then succeeds in the same execution. The transforms are left active, and a null list
 * does nothing.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBodyEffectStop")]
    public class EnemyBodyEffectStop : ActionBehaviour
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
                var srfx = trans.GetComponentsInChildren<ParticleSystem>(true);
                foreach (var fx in srfx)
                {
                    // Stop(true) also stops the child particle systems of each one.
                    fx.Stop(true);
                }
            }

            FinishExecute(true);
        }
    }
}
