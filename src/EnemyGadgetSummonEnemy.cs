/*
 * Behaviour-tree action that asks the owning enemy's summoner to summon an enemy spawn object at
 * the configured position and rotation. It logs an error and fails when the spawn object or its
 * prefab is unset. It also fails when the summoner reports it cannot summon; otherwise it summons
 * and succeeds.
 */
using Arbor;
using Arbor.BehaviourTree;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetSummonEnemy")]
    public class EnemyGadgetSummonEnemy : ActionBehaviour
    {
        [SerializeField] FlexibleField<EnemySpawnObject> enemy;
        [SerializeField] FlexibleVector3 position;
        [SerializeField] FlexibleQuaternion rotation;
        IEnemySummoner summoner;
        [Inject] IEnemyGadget enemyGadget;

        protected override void OnExecute()
        {
            EnemySpawnObject enemy = this.enemy.value;
            if (enemy == null)
            {
                Debug.LogError("召喚物がNull " + gameObject.name);
                FinishExecute(false);
                return;
            }

            if (enemy.EnemyBehaviourPrefab == null)
            {
                Debug.LogError("召喚物がNull " + gameObject.name);
                FinishExecute(false);
                return;
            }

            // Found from the gadget's enemy object on the first execute and cached after that.
            if (summoner == null)
            {
                summoner = enemyGadget.EnemyObject.GetComponent<IEnemySummoner>();
            }

            if (summoner.IsSummonable())
            {
                summoner.Summon(enemy, this.position.value, rotation.value);
                FinishExecute(true);
                return;
            }
            FinishExecute(false);
        }
    }
}
