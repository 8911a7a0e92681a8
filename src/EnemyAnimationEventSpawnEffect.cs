/*
 * Instantiates the effect prefab at the target's pose and parents it to the target, so it follows
 * the target afterwards.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/" + nameof(EnemyAnimationEventSpawnEffect))]
    public class EnemyAnimationEventSpawnEffect : EnemyAnimationEventBase
    {
        [SerializeField]
        private GameObject effectPrefab = null;

        public override void Execute(AnimationEvent animationEvent, Transform tr)
        {
            Instantiate(effectPrefab, tr.position, tr.rotation, tr);
        }
    }
}
