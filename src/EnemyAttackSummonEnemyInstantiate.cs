/*
 * Summons one enemy at each transform found for transformId, together with a spawn effect, and
 * succeeds in the same execution. Each position is moved to the nearest ground the locomotor agent
 * reports. The effect and the enemy share that point and the transform's rotation.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAttackSummonEnemyInstantiate")]
    public class EnemyAttackSummonEnemyInstantiate : ActionBehaviour
    {
        [SerializeField] FlexibleField<EnemySpawnObject> enemySpawnObject;
        [SerializeField] FlexibleGameObject effectPrefab;
        [SerializeField] EnemyTransformId transformId;

        [Inject] IEnemyTransformFinder modelTransformListFinder;
        [Inject] IEnemySummoner summoner;
        [Inject] ILocomotorAgent locomotorAgent;

        protected override void OnExecute()
        {
            var enemySpawnTrans = modelTransformListFinder.FindTransformList(transformId);
            // A null list is treated as empty, so nothing is summoned and the node still succeeds.
            foreach (var trans in enemySpawnTrans ?? System.Array.Empty<Transform>())
            {
                this.Summon(trans.position, trans.rotation);
            }
            FinishExecute(true);
        }

        public void Summon(Vector3 position, Quaternion rotation)
        {
            var groundPos = locomotorAgent.GetNearestGround(position);
            Instantiate(effectPrefab.value, groundPos, rotation);
            summoner.Summon(enemySpawnObject.value, groundPos, rotation);
        }

    }
}
