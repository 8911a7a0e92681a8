/*
 * Writes the GameObject returned by the injected self getter to an output slot each time the node
 * is calculated.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetGameObjectSelf")]
    public class EnemyGetGameObjectSelf : Calculator
    {
        [SerializeField]
        private OutputSlotGameObject output;

        [Inject]
        private IEnemyGameObjectSelfGetter enemyObject;

        public override void OnCalculate()
        {
            output.SetValue(enemyObject.GetGameObject());
        }
    }
}
