/*
 * Behaviour-tree action that calls DeSpawn on the gadget supplied by Zenject injection, not on a
 * serialized field.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// EnemyGadgetを生成解除する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetDeSpawn")]
    public class EnemyGadgetDeSpawn : ActionBehaviour
    {
        [Inject] private IEnemyGadget enemyGadget;

        protected override void OnExecute()
        {
            enemyGadget.DeSpawn();
        }
    }
}
